/*
 * A collectible special coin that spins in place. When the object named "Player" touches it, it
 * plays a sound, increments the shared static count, refreshes the menu text and destroys itself.
 */
using UnityEngine;

public class BigCoins : MonoBehaviour
{
    private Transform mytr_;
    private float rot_value_;

    public AudioManager managers;
    public AudioClip source;

    public MenuManager Mmanager;

    public static int bigCoins_;
    public static int initBigCoins_; // Coins at the start of the level.

    // Start is called before the first frame update
    public void Start()
    {
        mytr_ = GetComponent<Transform>();
        rot_value_ = 180;

        // Each coin's Start copies the current count, snapshotting the total held when the level
        // began.
        initBigCoins_ = bigCoins_;

        managers = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        Mmanager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
        Mmanager.ChangeSpecialCoinText(bigCoins_);
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 0.5 degrees per frame, so spin speed depends on frame rate. The angle wraps to 0
        // once it passes 360.
        rot_value_ += 0.5f;

        mytr_.rotation = Quaternion.Euler(0.0f, rot_value_, 0.0f);

        if (rot_value_ > 360.0f)
        {
            rot_value_ = 0.0f;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            managers.PlaySfx(source);
            bigCoins_= bigCoins_+1;
            Mmanager.ChangeSpecialCoinText(bigCoins_);
            Object.Destroy(this.gameObject);
        }
    }
}

/*
 * A spinning coin pickup that adds to the shared total in normalCoins_ and refreshes the menu's
 * coin text. Each coin's Start copies the current total into initCoins_, and LevelFinished
 * subtracts that snapshot to get the coins earned this run.
 */
using UnityEngine;

public class LowerCoins : MonoBehaviour
{
    Transform mytr_;
    float rot_value_;
    public AudioManager managers;
    public MenuManager Mmanager;
    public static int normalCoins_;
    public static int initCoins_;

    public AudioClip source;
    // Start is called before the first frame update
    public void Start()
    {
        mytr_ = GetComponent<Transform>();
        rot_value_ = 0f;
        initCoins_ = normalCoins_;
        managers = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        Mmanager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
        Mmanager.ChangeCoinText(normalCoins_);
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 2 degrees per frame, so the spin speed follows the frame rate.
        rot_value_ += 2f;
        mytr_.rotation = Quaternion.Euler(-90, rot_value_, 0);
    }

     void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            managers.PlaySfx(source, 1);
            // Adds 2 while MenuManager has bonus charges, otherwise 1, and only while the total is
            // under 999999; the text is refreshed and the coin removed in either case.
            if(normalCoins_ < 999999){
                if(Mmanager.coin_bonif() > 0){
                    normalCoins_ = normalCoins_ + 2;
                }else{
                    normalCoins_ = normalCoins_ + 1;
                }
            }
            Mmanager.ChangeCoinText(normalCoins_);
            Destroy(gameObject);
        }
    }
}

using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    private Transform tr_;
    public Transform player_tr_;

    public float offset_z_, offset_y_;

    public float x_multiplier_;
    // Start is called before the first frame update
    void Start()
    {
        tr_ = GetComponent<Transform>();
        player_tr_ = GameObject.Find("Player").GetComponent<Transform>();
        offset_y_ = 2.0f;
        x_multiplier_ = 0.5f;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        tr_.position = new Vector3(player_tr_.position.x*x_multiplier_,player_tr_.position.y+offset_y_, player_tr_.position.z - offset_z_);
    }
}

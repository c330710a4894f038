using UnityEngine;

public class ParticleComponentMovement : MonoBehaviour
{
	Transform player_transform_, transform_;
	public float offset;

    // Start is called before the first frame update
    void Start()
    {
        transform_ = GetComponent<Transform>();
        player_transform_ = GameObject.Find("Player").GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        transform_.position = new Vector3(transform_.position.x, transform_.position.y, player_transform_.position.z - offset);
    }
}

/*
 * Randomly orients the object at start, then moves it along its local axis at speed units per
 * second.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
    private Vector3 dir;
    public float speed = 30f;
    public Vector3 rotation = Vector3.forward;
    public bool gravity = false;
    public Vector3 axis = Vector3.forward;

    // Use this for initialization
    void Start()
    {
        dir = new Vector3(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f));
        // rotation masks which Euler angles are randomized; the default keeps only a random z
        // angle.
        dir.Scale(rotation);

        transform.localEulerAngles = dir;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}

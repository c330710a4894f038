/*
 * Moves the object each frame in local space along a direction picked at start, optionally adding
 * gravity.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
    private Vector3 dir;
    public float speed = 30f;
    public Vector3 baseDir = Vector3.zero;
    public bool gravity = false;
    public Vector3 axis = Vector3.forward;

    // Use this for initialization
    void Start()
    {
        // A random unit vector is scaled per component by axis and then shifted by baseDir; the
        // default axis keeps only z.
        dir = new Vector3(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f)).normalized;
        dir.Scale(axis);
        dir += baseDir;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(dir * speed * Time.deltaTime);

        if (gravity)
            transform.Translate(UnityEngine.Physics.gravity * Time.deltaTime);
    }
}

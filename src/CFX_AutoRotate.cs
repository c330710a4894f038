/*
 * Spins the object by rotation degrees per second, in local or world axes.
 */
using UnityEngine;

public class CFX_AutoRotate : MonoBehaviour
{
    public Vector3 rotation = new Vector3();
    public Space space = Space.Self;

    void Update()
    {
        this.transform.Rotate(this.rotation * Time.deltaTime, space);
    }
}

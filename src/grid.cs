/*
 * Each frame, holds the object pos_y below its parent's height at x and z of 0.5, with a fixed 90
 * degree rotation about x.
 */
using UnityEngine;

public class grid : MonoBehaviour
{
    public float pos_y = 5;
    Transform root_obj;
    Vector3 pos;

    void Awake()
    {
        root_obj = transform.parent;
    }

    void Update()
    {
        pos.y = root_obj.position.y-pos_y;
        pos.x = 0.5f;
        pos.z = 0.5f;
        transform.position = pos; 
        transform.rotation = Quaternion.Euler(90, 0, 0);
    }
}

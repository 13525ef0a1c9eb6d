/*
 * Pressing Space finds the root-tagged object and calls SetID with an empty string on every obj_id
 * under it, including the root itself.
 */
using UnityEngine;

public class fix_ids : MonoBehaviour
{
    private GameObject root_obj;

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            root_obj = GameObject.FindGameObjectWithTag("root");
            FixIDS();
        }
    }

    void FixIDS()
    {
        obj_id[] objs = root_obj.GetComponentsInChildren<obj_id> ();
        for (int i = 0; i < objs.Length; i++) {
            objs [i].SetID ("");
        }
    }
}

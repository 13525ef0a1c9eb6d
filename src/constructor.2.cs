/*
 * Plain holder classes. One pairs a target object with a LineRenderer, the other pairs an object
 * with a position and rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Pixelplacement;

public class SwitchLine
{
    public GameObject target;
    public LineRenderer line;
}

public class ObjTransform
{
    public GameObject obj;
    public Vector3 pos;
    public Quaternion rot;
}

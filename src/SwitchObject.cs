using UnityEngine;

/// <summary>
/// One object linked to a switch: the object, its obj_id and its own default state.
/// </summary>
[System.Serializable]
public class SwitchObject
{
    public GameObject obj;
    public string id;
    public bool is_on;
}

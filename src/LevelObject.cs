/*
 * Serializable data that describes one level: a ball position, a finish position and rotation,
 * lists of plain objects and switch objects, and a completion flag. LevelSave holds the same data
 * as LevelSaveUnsteam plus a WorkshopData block with a file name, title and description. Each
 * position, rotation and scale is kept as three separate floats per axis rather than as a vector.
 * A switch object carries its own list of SwitchInfo entries, each pairing an id string with a
 * default on/off value.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelSaveUnsteam
{
    public bool comple = false;
    public LevelBallObject ball;
    public LevelFinishObject finish;
    /// <summary>
    /// The lists start empty rather than null, so a freshly built save can be filled with Add
    /// straight away.
    /// </summary>
    public List<LevelSimpleObject> simple_objects = new List<LevelSimpleObject>();
    public List<LevelSwitchObject> switches_objects = new List<LevelSwitchObject>();
}

[System.Serializable]
public class LevelSave
{
    public bool comple = false;
    public WorkshopData workshop_data;
    public LevelBallObject ball;
    public LevelFinishObject finish;
    public List<LevelSimpleObject> simple_objects = new List<LevelSimpleObject>();
    public List<LevelSwitchObject> switches_objects = new List<LevelSwitchObject>();
}

[System.Serializable]
public class WorkshopData
{
    public string file_name;
    public string title;
    public string description;
}

[System.Serializable]
public class LevelBallObject
{
    public float pos_x;
    public float pos_y;
    public float pos_z;
}

[System.Serializable]
public class LevelFinishObject
{
    public float pos_x;
    public float pos_y;
    public float pos_z;
    public float rot_x;
    public float rot_y;
    public float rot_z;
}

[System.Serializable]
public class LevelSimpleObject
{
    public string name;
    public string id;
    public bool physics;
    public float pos_x;
    public float pos_y;
    public float pos_z;
    public float rot_x;
    public float rot_y;
    public float rot_z;
    public float scale_x;
    public float scale_y;
    public float scale_z;
}

[System.Serializable]
public class LevelSwitchObject
{
    public string name;
    public bool is_trigger;
    public bool is_on;
    public string id;
    public float pos_x;
    public float pos_y;
    public float pos_z;
    public float rot_x;
    public float rot_y;
    public float rot_z;
    /// <summary>
    /// One entry per object this switch affects. An empty list means the switch drives nothing.
    /// </summary>
    public List<SwitchInfo> s_info = new List<SwitchInfo>();
}

[System.Serializable]
public class SwitchInfo
{
    public string switchsble_id;
    public bool switchable_default;
}

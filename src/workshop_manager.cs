using Steamworks;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine;

/// <summary>
/// Holds no members yet.
/// </summary>
public class workshop_manager : MonoBehaviour
{
}

/// <summary>
/// Description of one workshop entry with its title, file, folder, subscription state and image and
/// info links.
/// </summary>
public class WorkshopItem
{
    public string title;
    public string file_name;
    public string folder;
    public bool subscribled;
    public string img_url;
    public string info_url;
}

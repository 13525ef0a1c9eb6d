using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine;

/// <summary>
/// Talks to the workshop service: sends a saved level and answers the editor, lists the subscribed
/// levels for the menu, subscribes, unsubscribes and downloads for the list buttons.
/// </summary>
public class workshop_manager : MonoBehaviour
{
    // The items handed to the menu, found again by their info address when a button asks.
    private Dictionary<string, ulong> items_ids = new Dictionary<string, ulong>();

    /// <summary>
    /// Sends user_levels/level_name/ with its .lev and .jpg preview; a missing level is an error.
    /// </summary>
    public void SendLevel(string level_name, string title, string description)
    {
        string folder = Application.persistentDataPath + "/user_levels/" + level_name;
        ulong id = 0;

        if (level_name != null && File.Exists(folder + "/" + level_name + ".lev"))
        {
            id = Workshop.Publish(folder, folder + "/" + level_name + ".jpg", title, description);
        }

        constructor c = FindObjectOfType<constructor>();

        if (id != 0)
        {
            c.SendToWorkshopOk();
        }
        else
        {
            c.SendToWorkshopError();
        }
    }

    public void GetItems()
    {
        List<WorkshopItem> items = new List<WorkshopItem>();
        List<ulong> ids = Workshop.GetSubscribedItems();

        for (int i = 0; i < ids.Count; i++)
        {
            WorkshopItem wi = MakeItem(ids[i]);

            if (wi != null)
            {
                items.Add(wi);
            }
        }

        FindObjectOfType<main_menu>().GetWorkshopItems(items);
    }

    /// <summary>
    /// A positive s subscribes, otherwise unsubscribes; the button is told the state that results.
    /// </summary>
    public void SubUnsub(load_from_workshop button, int s)
    {
        ulong id;

        if (items_ids.TryGetValue(button.info_url, out id))
        {
            if (s > 0)
            {
                Workshop.Subscribe(id);
            }
            else
            {
                Workshop.Unsubscribe(id);
            }

            button.OnSubUnsib(Workshop.IsSubscribed(id) ? 1 : 0);
        }
    }

    public void Download(load_from_workshop button)
    {
        ulong id;
        bool result = items_ids.TryGetValue(button.info_url, out id) && Workshop.Download(id);

        FindObjectOfType<main_menu>().ItemDownloded(MakeItem(id), result);
    }

    // Null when the service has no such item.
    private WorkshopItem MakeItem(ulong id)
    {
        WorkshopItemDetails d = Workshop.GetItemDetails(id);

        if (d == null)
        {
            return null;
        }

        WorkshopItem wi = new WorkshopItem();
        wi.title = d.title;
        // The sent folder user_levels/<name>/ holds <name>.lev.
        wi.file_name = d.folder_name;
        wi.folder = d.install_folder;
        wi.subscribled = Workshop.IsSubscribed(id);
        wi.img_url = "file://" + d.preview_path;
        wi.info_url = "file://" + d.item_folder;

        items_ids[wi.info_url] = id;

        return wi;
    }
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

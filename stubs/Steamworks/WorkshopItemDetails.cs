// Stand-in for the Steam workshop service (Steamworks): what Workshop knows of one published item.
// The public fields are kept in the item's item.json (through JsonUtility); the properties are
// filled in by Workshop.GetItemDetails and are not stored.
using System;

namespace Steamworks
{
    [Serializable]
    public class WorkshopItemDetails
    {
        public string title;
        public string description;
        // The name of the folder that was sent (its last path part).
        public string folder_name;
        // The preview's file name inside the item's folder.
        public string preview;

        // Full path of the item's folder in the workshop.
        public string item_folder { get; internal set; }
        // Full path of the preview image.
        public string preview_path { get; internal set; }
        // Full path of the installed copy, or null when the item is not downloaded.
        public string install_folder { get; internal set; }
    }
}

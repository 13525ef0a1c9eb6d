// Stand-in for the Steam workshop service (Steamworks): community items are published, subscribed
// to and downloaded as plain files under the data folder, with no network and no accounts (the one
// player is the author and the subscriber). Its files, under Application.persistentDataPath:
//   workshop/items/<id>/item.json     title, description, sent folder's name, preview file name
//   workshop/items/<id>/<preview>     the preview image, named preview.<ext>
//   workshop/items/<id>/content/      a copy of the sent folder
//   workshop/installed/<id>/          the content, copied there by Download
//   workshop/subscribed.txt           the subscribed ids, one a line (kept across restarts)
// Ids count up from 1; 0 means no item.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class Workshop
    {
        private static string Root
        {
            get { return Path.GetFullPath(Path.Combine(Application.persistentDataPath, "workshop")); }
        }

        private static string ItemsFolder
        {
            get { return Path.Combine(Root, "items"); }
        }

        private static string ItemFolder(ulong id)
        {
            return Path.Combine(ItemsFolder, id.ToString());
        }

        private static string InstallFolder(ulong id)
        {
            return Path.Combine(Root, "installed", id.ToString());
        }

        private static string SubscribedFile
        {
            get { return Path.Combine(Root, "subscribed.txt"); }
        }

        /// <summary>
        /// Publishes a copy of the folder with the preview, title and description, and subscribes
        /// the author to it. Returns the new item's id, or 0 when the preview is missing.
        /// </summary>
        public static ulong Publish(string folder, string preview_file, string title, string description)
        {
            if (!File.Exists(preview_file))
            {
                return 0;
            }

            ulong id = 1;
            if (Directory.Exists(ItemsFolder))
            {
                foreach (string d in Directory.GetDirectories(ItemsFolder))
                {
                    ulong n;
                    if (ulong.TryParse(Path.GetFileName(d), out n) && n >= id)
                    {
                        id = n + 1;
                    }
                }
            }

            string item = ItemFolder(id);
            CopyFolder(folder, Path.Combine(item, "content"));

            WorkshopItemDetails details = new WorkshopItemDetails();
            details.title = title;
            details.description = description;
            details.folder_name = Path.GetFileName(Path.GetFullPath(folder).TrimEnd('/', '\\'));
            details.preview = "preview" + Path.GetExtension(preview_file);
            File.Copy(preview_file, Path.Combine(item, details.preview), true);
            File.WriteAllText(Path.Combine(item, "item.json"), JsonUtility.ToJson(details));

            Subscribe(id);
            return id;
        }

        /// <summary>
        /// The ids of the subscribed items that exist, in the order they were subscribed.
        /// </summary>
        public static List<ulong> GetSubscribedItems()
        {
            List<ulong> ids = new List<ulong>();
            foreach (ulong id in ReadSubscribed())
            {
                if (Exists(id))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }

        public static bool IsSubscribed(ulong id)
        {
            return ReadSubscribed().Contains(id);
        }

        public static void Subscribe(ulong id)
        {
            List<ulong> ids = ReadSubscribed();
            if (!ids.Contains(id))
            {
                ids.Add(id);
                WriteSubscribed(ids);
            }
        }

        /// <summary>
        /// Installed files stay.
        /// </summary>
        public static void Unsubscribe(ulong id)
        {
            List<ulong> ids = ReadSubscribed();
            ids.Remove(id);
            WriteSubscribed(ids);
        }

        /// <summary>
        /// Copies the item's content into its install folder.
        /// </summary>
        public static bool Download(ulong id)
        {
            CopyFolder(Path.Combine(ItemFolder(id), "content"), InstallFolder(id));
            return true;
        }

        /// <summary>
        /// The item's details with its folders filled in, or null when there is no such item.
        /// </summary>
        public static WorkshopItemDetails GetItemDetails(ulong id)
        {
            if (!Exists(id))
            {
                return null;
            }

            WorkshopItemDetails details = JsonUtility.FromJson<WorkshopItemDetails>(File.ReadAllText(Path.Combine(ItemFolder(id), "item.json")));
            details.item_folder = ItemFolder(id);
            details.preview_path = Path.Combine(ItemFolder(id), details.preview);
            details.install_folder = Directory.Exists(InstallFolder(id)) ? InstallFolder(id) : null;
            return details;
        }

        private static bool Exists(ulong id)
        {
            return id != 0 && File.Exists(Path.Combine(ItemFolder(id), "item.json"));
        }

        private static List<ulong> ReadSubscribed()
        {
            List<ulong> ids = new List<ulong>();
            if (File.Exists(SubscribedFile))
            {
                foreach (string line in File.ReadAllLines(SubscribedFile))
                {
                    ulong id;
                    if (ulong.TryParse(line, out id))
                    {
                        ids.Add(id);
                    }
                }
            }
            return ids;
        }

        private static void WriteSubscribed(List<ulong> ids)
        {
            Directory.CreateDirectory(Root);
            File.WriteAllLines(SubscribedFile, ids.ConvertAll(id => id.ToString()));
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
            {
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            }
            foreach (string d in Directory.GetDirectories(from))
            {
                CopyFolder(d, Path.Combine(to, Path.GetFileName(d)));
            }
        }
    }
}

/*
 * Runs the main menu. Awake finds the windows by path, creates the save folders and sets the
 * PlayerPrefs keys, and may show a one-time message about the story. The levels window fills a
 * single scroll area from story, user or Workshop sources, and each switch first destroys the
 * Workshop buttons. A chosen level reaches the story_level scene through the LevelForLoad and
 * IsStoryLevel keys. Workshop lists and download results come back through GetWorkshopItems and
 * ItemDownloded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class main_menu : MonoBehaviour {
    private GameObject main_window;
    private GameObject levels_window;
    private GameObject level_scroll;
    List<load_from_workshop> workshop_buttons_list = new List<load_from_workshop>();

    public GameObject levels_load_button;

    public Color level_ico_lock_color;
    private int levels_count;
    public GameObject workshop_button;
    private Button main_game_button;
    private Button levels_first_button;
    private GameObject download_from_workshop_shade;
    private GameObject download_error;
    private GameObject loading_window;
    private GameObject story_ready_message;
    private workshop_manager wp_manager;
    private AudioSource aud;
    public AudioClip click;
    public AudioClip window_up;
    public AudioClip toggle_sound;
    private settings_manager settings_man;

    void Awake()
    {
        settings_man = FindObjectOfType<settings_manager>();
        aud = GetComponent<AudioSource>();
        wp_manager = FindObjectOfType<workshop_manager>();
        main_window = transform.Find("main").gameObject;
        main_game_button = main_window.transform.Find("panel/game").GetComponent<Button>();
        levels_window = transform.Find("levels").gameObject;
        levels_first_button = levels_window.transform.Find("panel_buttons/story").GetComponent<Button>();
        download_from_workshop_shade = levels_window.transform.Find("downlod_from_workshop_shade").gameObject;
        download_error = levels_window.transform.Find("download_error").gameObject;
        level_scroll = levels_window.transform.Find("panel/scroll/buttons").gameObject;
        story_ready_message = transform.Find("story_mess").gameObject;
        loading_window = transform.Find("loading").gameObject;

        // CheckLevelsCount must run before SetAllLevelsCount and CheckStoryReady, because both
        // read levels_count.
        BetterStreamingAssets.Initialize();
        CheckDerictories();
        CheckLevelsCount();
        CheckLevelPrefs();
        SetFirstCurLevel();
        SetAllLevelsCount();
        CheckStoryReady();
    }

    /// <summary>
    /// Context-menu tool. It reads every .lev one folder below streamingAssets/levels as a
    /// LevelSave and copies five of its fields into a LevelSaveUnsteam. It writes that under
    /// streamingAssets/resave with the same folder and file name, and copies the matching .jpg
    /// beside it.
    /// </summary>
    [ContextMenu("Resave")]
    void ResaveLevels()
    {
        var st_lev_dir = new System.IO.DirectoryInfo(Application.streamingAssetsPath + "/levels");
        var story_levels_dirs = st_lev_dir.GetDirectories();
        for (int i = 0; i < story_levels_dirs.Length; i++)
        {
            var story_levels_files = story_levels_dirs[i].GetFiles();
            for (int j = 0; j < story_levels_files.Length; j++)
            {
                if (story_levels_files[j].Extension == ".lev")
                {
                    LevelSave save;
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    System.IO.FileStream file = System.IO.File.Open(story_levels_files[j].FullName, System.IO.FileMode.Open);
                    // Only ArgumentNullException is caught. Any other exception, such as a missing
                    // .jpg or a .jpg already in resave (File.Copy does not overwrite), still
                    // closes the source stream and then ends the loop.
                    try
                    {
                        save = (LevelSave)binF.Deserialize(file);
                        LevelSaveUnsteam save_un = new LevelSaveUnsteam();
                        save_un.comple = save.comple;
                        save_un.ball = save.ball;
                        save_un.finish = save.finish;
                        save_un.simple_objects = save.simple_objects;
                        save_un.switches_objects = save.switches_objects;

                        System.IO.Directory.CreateDirectory(Application.streamingAssetsPath + "/resave/" + story_levels_dirs[i].Name);

                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binF2 = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        using (System.IO.FileStream file2 = System.IO.File.Create(Application.streamingAssetsPath + "/resave/" + story_levels_dirs[i].Name + "/" + System.IO.Path.GetFileNameWithoutExtension(story_levels_files[j].Name) + ".lev"))
                        {
                            binF2.Serialize(file2, save_un);
                        }
                        System.IO.File.Copy(Application.streamingAssetsPath + "/levels/" + story_levels_dirs[i].Name + "/" + System.IO.Path.GetFileNameWithoutExtension(story_levels_files[j].Name) + ".jpg", Application.streamingAssetsPath + "/resave/" + story_levels_dirs[i].Name + "/" + System.IO.Path.GetFileNameWithoutExtension(story_levels_files[j].Name) + ".jpg");
                    }
                    catch (System.ArgumentNullException)
                    {
                    }
                    finally
                    {
                        file.Close();
                    }
                }
            }
            
        }
    }
    void CheckLevelsCount()
    {
        levels_count = constructor.GetStoryLevelsCount();
    }
    public void ClickSound()
    {
        aud.PlayOneShot(click);
    }
    public void ToggleSound()
    {
        aud.PlayOneShot(toggle_sound);
    }
    public void PopUpSound()
    {
        aud.PlayOneShot(window_up);
    }
    public void OpenSettings()
    {
        ClickSound();
        main_window.SetActive(false);
        settings_man.OpenSettings();
    }
    public void CloseSettings()
    {
        main_window.SetActive(true);
        main_game_button.Select();
    }
    /// <summary>
    /// OpenUserLevels lists the user_levels folder created here.
    /// </summary>
    void CheckDerictories()
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/user_levels"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/user_levels");
        }
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/story_levels"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/story_levels");
        }
    }
    /// <summary>
    /// Removes any level choice left from an earlier visit, so these keys hold only choices made
    /// after the menu opens.
    /// </summary>
    void CheckLevelPrefs()
    {
        if (PlayerPrefs.HasKey("LevelForLoad"))
        {
            PlayerPrefs.DeleteKey("LevelForLoad");
        }
        if (PlayerPrefs.HasKey("IsStoryLevel"))
        {
            PlayerPrefs.DeleteKey("IsStoryLevel");
        }
    }
    void SetFirstCurLevel()
    {
        // A new player starts at 1; an existing value is left as it is.
        if (!PlayerPrefs.HasKey("CurLevel"))
        {
            PlayerPrefs.SetInt("CurLevel", 1);
        }
    }
    void SetAllLevelsCount()
    {
        PlayerPrefs.SetInt("LevelsCount", levels_count);
    }
    void CheckStoryReady()
    {
        // Example: with 10 story levels, CurLevel 11 and no StoryMess key shows the message and
        // sets the key, so later visits skip it.
        if(PlayerPrefs.GetInt("CurLevel") > levels_count && !PlayerPrefs.HasKey("StoryMess"))
        {
            PlayerPrefs.SetInt("StoryMess", 1);
            main_window.SetActive(false);
            story_ready_message.SetActive(true);
            aud.PlayOneShot(window_up);
        }
    }
    public void CloseStoryMess()
    {
        main_window.SetActive(true);
        story_ready_message.SetActive(false);
        aud.PlayOneShot(click);
    }
    public void OpenLevelsGUI()
    {
        aud.PlayOneShot(click);
        main_window.SetActive(false);
        levels_window.SetActive(true);
        levels_first_button.Select();
        OpenStoryLevels();
        // If a level button numbered 1 is found, it replaces the story tab button as the selected
        // object.
        load_button[] all_levels = FindObjectsOfType<load_button>();
        for(int i = 0; i < all_levels.Length; i++)
        {
            if(all_levels[i].level_num == 1)
            {
                EventSystem.current.SetSelectedGameObject(all_levels[i].gameObject);
            }
        }
    }
    public void CloseLevelsGUI()
    {
        aud.PlayOneShot(click);
        // The scroll is emptied and the Workshop buttons are destroyed before the window is
        // hidden.
        constructor.ClearLoadScroll(level_scroll);
        CloseWorkshop();
        main_game_button.Select();
        main_window.SetActive(true);
        levels_window.SetActive(false);
        // Selecting the main window's first button replaces the main_game_button selection made
        // above. With no buttons, that earlier selection stays.
        Button[] all_buttons = main_window.GetComponentsInChildren<Button>();
        if (all_buttons.Length > 0)
        {
            EventSystem.current.SetSelectedGameObject(all_buttons[0].gameObject);
        }
    }
    public void LoadEditor()
    {
        aud.PlayOneShot(click);
        LoadScene("constructor");
    }
    public void LoadLevelStory(string file_name)
    {
        aud.PlayOneShot(click);
        PlayerPrefs.SetInt("IsStoryLevel", 1);
        PlayerPrefs.SetString("LevelForLoad", file_name);
        LoadScene("story_level");
    }
    public void LoadLevelUser(string file_name)
    {
        aud.PlayOneShot(click);
        PlayerPrefs.SetInt("IsStoryLevel", 0);
        PlayerPrefs.SetString("LevelForLoad", file_name);
        LoadScene("story_level");
    }
    void LoadScene(string s)
    {
        loading_window.SetActive(true);
        StartCoroutine(Load(s));
    }

    /// <summary>
    /// The loading window is already showing. The async load starts after three seconds of scaled
    /// game time.
    /// </summary>
    IEnumerator Load(string s)
    {
        yield return new WaitForSeconds(3f);
        SceneManager.LoadSceneAsync(s);
    }

    public void OpenStoryLevels()
    {
        aud.PlayOneShot(click);
        CloseWorkshop();
        // The story and user lists differ only in the folder, the GUI method name, the flag and
        // the color passed to constructor.LoadLevelsList.
        constructor.LoadLevelsList("levels", level_scroll, levels_load_button, "LoadLevelStory",true, level_ico_lock_color);
    }
    public void OpenUserLevels()
    {
        aud.PlayOneShot(click);
        CloseWorkshop();
        constructor.LoadLevelsList(Application.persistentDataPath + "/user_levels", level_scroll, levels_load_button, "LoadLevelUser", false, Color.black);
    }
    public void QuaitGame()
    {
        aud.PlayOneShot(click);
        Application.Quit();
    }
    
    public void OpenWorkshopLevels()
    {
        aud.PlayOneShot(click);
        CloseWorkshop();
        constructor.ClearLoadScroll(level_scroll);
        wp_manager.GetItems();
    }

    /// <summary>
    /// Unlike the other loaders, this plays no click, shows no loading window and loads
    /// synchronously. IsStoryLevel 0 treats the level like a user level. Example: folder "w/7" and
    /// file "lev" give "w/7/lev.lev".
    /// </summary>
    public void LoadLevelFromWorkshop(string fol, string f)
    {
        string path = fol + "/" + f + ".lev";
        PlayerPrefs.SetInt("IsStoryLevel", 0);
        PlayerPrefs.SetString("LevelForLoad", path);
        SceneManager.LoadScene("story_level");
    }

    public void GetWorkshopItems(List<WorkshopItem> items)
    {
        for(int i = 0; i<items.Count; i++)
        {
            // Each item becomes a button in the level scroll. Every button is kept in
            // workshop_buttons_list so it can be updated and destroyed later.
            var wp_button = Instantiate(workshop_button, level_scroll.transform).GetComponent<load_from_workshop>();
            wp_button.Init(items[i]);
            if(wp_button.file_folder != null)
            {
                // This replaces the file_name that Init copied from the item with the name found
                // on disk, or with null if the folder has no .lev.
                wp_button.file_name = GetFileFromFolder(wp_button.file_folder);
            }
            workshop_buttons_list.Add(wp_button);
        }
    }

    /// <summary>
    /// Returns the first .lev in GetFiles order, without its extension, or null. A folder that does
    /// not exist throws DirectoryNotFoundException.
    /// </summary>
    string GetFileFromFolder(string folder)
    {
        var dir = new System.IO.DirectoryInfo(folder);
        var dir_files = dir.GetFiles();
        for(int i = 0; i < dir_files.Length; i++)
        {
            if(dir_files[i].Extension == ".lev")
            {
                return System.IO.Path.GetFileNameWithoutExtension(dir_files[i].Name);
            }
        }
        return null;
    }

    public void ItemDownloded(WorkshopItem wi, bool result)
    {
        // The shade is hidden on success and on failure. Buttons are matched by info_url, so every
        // button with that link is updated.
        download_from_workshop_shade.SetActive(false);
        if (result)
        {
            for (int i = 0; i < workshop_buttons_list.Count; i++)
            {
                if (workshop_buttons_list[i].info_url == wi.info_url)
                {
                    workshop_buttons_list[i].ItemDowloaded(wi);
                }
            }
        }
        else
        {
            aud.PlayOneShot(window_up);
            download_error.SetActive(true);
        }
    }

    public void CloseDownloadError()
    {
        aud.PlayOneShot(click);
        download_error.SetActive(false);
    }

    /// <summary>
    /// Destroy takes effect later in the frame, but the list is cleared at once, so a second call
    /// does not destroy the same buttons again.
    /// </summary>
    public void CloseWorkshop()
    {
        for(int i = 0; i < workshop_buttons_list.Count; i++)
        {
            Destroy(workshop_buttons_list[i].gameObject);
        }
        workshop_buttons_list.Clear();
    }
}

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Linq;

public class story_level : MonoBehaviour
{
    GameObject game_window;
    GameObject pause_window;
    GameObject win_window;
    GameObject win_load_next_level_button;
    Button win_next_button;
    Button pause_resume_button;
    Button game_pause_button;
    private bool pause = false;

    private GameObject[] objs; //загруженные префабы
    private GameObject root_obj; //родитель для постройки уровня
    ball_control bc;
    int level_index;
    int is_story_level; //0 - свободный, 1 - сюжетный, 2 - из мастерской
    GameObject loading_window;
    AudioSource aud;
    public AudioClip click;
    public AudioClip popup;
    public AudioClip toggle_sound;
    public GameObject help_line;
    private bool can_pause = true;
    List<GameObject> help_lines = new List<GameObject>();
    settings_manager settings_man;
    /// <summary>
    /// Children are found by fixed paths such as "panel/pause"; a renamed child makes Find return
    /// null and the chained access throws. LoadObjsList must run before LoadLevel, which passes
    /// objs to constructor.Load.
    /// </summary>
    void Awake()
    {
        settings_man = FindObjectOfType<settings_manager>();
        aud = GetComponent<AudioSource>();
        root_obj = GameObject.FindGameObjectWithTag("root");
        bc = FindObjectOfType<ball_control>();

        game_window = transform.Find("game").gameObject;
        game_pause_button = game_window.transform.Find("panel/pause").GetComponent<Button>();

        pause_window = transform.Find("pause").gameObject;
        pause_resume_button = pause_window.transform.Find("Panel/resume").GetComponent<Button>();

        win_window = transform.Find("win").gameObject;

        loading_window = transform.Find("loading").gameObject;

        win_load_next_level_button = win_window.transform.Find("panel/next_level").gameObject;
        win_next_button = win_load_next_level_button.GetComponent<Button>();

        LoadObjsList();
        LoadLevel();
    }
    public void ToggleSound()
    {
        aud.PlayOneShot(toggle_sound);
    }
    public void ClickSound()
    {
        aud.PlayOneShot(click);
    }
    public void PopUpSound()
    {
        aud.PlayOneShot(popup);
    }
    /// <summary>
    /// Clearing can_pause stops Update and Pause from reacting while settings are open;
    /// CloseSettings sets it back and puts focus on the resume button.
    /// </summary>
    public void OpenSettings()
    {
        ClickSound();
        pause_window.SetActive(false);
        can_pause = false;
        settings_man.OpenSettings();
    }

    public void CloseSettings()
    {
        pause_window.SetActive(true);
        pause_resume_button.Select();
        can_pause = true;
    }
    void LoadObjsList()
    {
        objs = Resources.LoadAll<GameObject>("objects");

    }

    void LoadLevel()
    {
        // GetInt gives 0 for a missing key, so a scene opened without these keys is treated as a
        // free level.
        is_story_level = PlayerPrefs.GetInt("IsStoryLevel");
        string path = PlayerPrefs.GetString("LevelForLoad");
        if(is_story_level == 1)
        {
            level_index = PlayerPrefs.GetInt("LevelNum");
        }
        else
        {
            // Only story levels keep the next-level button; for other kinds level_index stays 0.
            win_load_next_level_button.SetActive(false);
        }
        constructor.Load(path, objs, root_obj, null, null, true); //загружаем уровень
        StartGame();
    }

    void StartGame()
    {
        // The setup calls on constructor run before SetPause(false) unpauses play; focus then goes
        // to the game panel's pause button.
        constructor.SaveObjectsStartPositions();
        constructor.SetSwitchesStart();
        constructor.ActivateConveuors(true);
        constructor.SetPause(false);
        game_pause_button.Select();
    }
    private void Update()
    {
        if (can_pause)
        {
            if (pause)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Resume();
                }
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.I))
                {
                    ShowHelp();
                }
                if (Input.GetKeyUp(KeyCode.I))
                {
                    HideHelp();
                }


                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Pause();
                }
            }
        }
    }
    /// <summary>
    /// Draws one line per linked object of every button in the scene, from the button's position to
    /// the object's; buttons with 3 and 1 linked objects give 4 lines. Positions are copied at key
    /// press, and each line is kept in help_lines for HideHelp.
    /// </summary>
    void ShowHelp()
    {
        button[] buttons = FindObjectsOfType<button>();
        for (int i = 0; i < buttons.Length; i++)
        {
            for (int j = 0; j < buttons[i].objs.Count; j++)
            {
                GameObject ob = Instantiate(help_line, Vector3.zero, Quaternion.identity);
                LineRenderer lr = ob.GetComponent<LineRenderer>();
                lr.SetPosition(0, buttons[i].transform.position);
                lr.SetPosition(1, buttons[i].objs[j].obj.transform.position);
                help_lines.Add(ob);
            }
        }
    }
    void HideHelp()
    {
        for (int i = 0; i < help_lines.Count; i++)
        {
            Destroy(help_lines[i]);
        }
        help_lines.Clear();
    }
    public void BackToLastChekpoint()
    {
        Resume();
        bc.GoToChecPoint();
    }
    public void Pause()
    {
        if (can_pause)
        {
            aud.PlayOneShot(popup);
            pause = true;
            constructor.SetPause(true);
            game_window.SetActive(false);
            pause_window.SetActive(true);
            EventSystem.current.SetSelectedGameObject(pause_resume_button.gameObject);
        }
    }
    public void Resume()
    {
        pause = false;
        aud.PlayOneShot(click);
        constructor.SetPause(false);
        game_window.SetActive(true);
        pause_window.SetActive(false);
        game_pause_button.Select();
    }
    public void EitToMainMenu()
    {
        aud.PlayOneShot(click);
        LoadScene("main_menu");
    }
    /// <summary>
    /// Unlocking happens only when the finished story level is the furthest unlocked one: with
    /// CurLevel 4, finishing level 4 sets it to 5, while replaying level 2 changes nothing.
    /// </summary>
    void GameWin()
    {
        aud.PlayOneShot(popup);
        can_pause = false;
        game_window.SetActive(false);
        win_window.SetActive(true);

        win_next_button.Select();
        constructor.SetPause(true);
        //если дошли до нового неоткрытого уровня
        if (is_story_level == 1 && level_index == PlayerPrefs.GetInt("CurLevel"))
        {
            PlayerPrefs.SetInt("CurLevel", PlayerPrefs.GetInt("CurLevel") + 1); //открываем новый уровень
        }        
        // GetComponentsInChildren skips inactive children, so when the next-level button is
        // hidden, focus goes to the first other active button, replacing the selection made above.
        Button[] b = win_window.GetComponentsInChildren<Button>();
        if (b.Length > 0)
        {
            EventSystem.current.SetSelectedGameObject(b[0].gameObject);
        }
        
    }

    void GameLose()
    {
        bc.GoToChecPoint();
    }

    void SetNewCheckPintPos(Vector3 p)
    {
        bc.SetNewCheckPointPos(p);
    }
    public void SetCanPause(bool b)
    {
        can_pause = b;
    }
    public void GoToNextLevel()
    {
        // Reaching the level numbered LevelsCount leads to the main menu; otherwise only story
        // levels advance and other kinds do nothing here.
        if (level_index != PlayerPrefs.GetInt("LevelsCount"))
        {
            if (is_story_level == 1)
            {
                aud.PlayOneShot(click);
                string pa = "";

                // Picks the .lev file under streaming assets "levels" whose number is LevelNum +
                // 1, such as levels/4/name.lev for LevelNum 3; with no match, pa stays empty and
                // that is stored.
                string[] fPaths = BetterStreamingAssets.GetFiles("levels", "*.lev", SearchOption.AllDirectories);
                for (int i = 0; i < fPaths.Length; i++)
                {
                    if (GetLevelNum(fPaths[i]) == PlayerPrefs.GetInt("LevelNum") + 1)
                    {
                        pa = fPaths[i];
                        break;
                    }
                }
                PlayerPrefs.SetString("LevelForLoad", pa.ToLower());
                PlayerPrefs.SetInt("IsStoryLevel", 1);
                PlayerPrefs.SetInt("LevelNum", PlayerPrefs.GetInt("LevelNum") + 1);
                LoadScene("story_level");
            }
        }
        else
        {
            EitToMainMenu();
        }
    }
    /// <summary>
    /// Parses the text between the first slash and the next one: "levels/12/a.lev" gives 12. With
    /// fewer than two slashes it returns 0, and a non-numeric segment makes int.Parse throw.
    /// </summary>
    int GetLevelNum(string path)
    {
        for (int i = 0; i < path.Length; i++)
        {
            if (path[i].ToString() == "/")
            {
                string s = "";
                for(int j = i + 1; j < path.Length; j++)
                {
                    if (path[j].ToString() != "/")
                    {
                        s += path[j].ToString();
                    }
                    else
                    {
                        return int.Parse(s);
                    }
                }
            }
        }
        return 0;
    }
    public void ReloadLevel()
    {

        aud.PlayOneShot(click);
        // Reloading by the active scene's name reruns Awake, which reads the same PlayerPrefs and
        // so rebuilds the same level.
        string s = SceneManager.GetActiveScene().name;
        LoadScene(s);
    }
  
    void LoadScene(string s)
    {
        loading_window.SetActive(true);
        StartCoroutine(Load(s));
    }
    IEnumerator Load(string s)
    {
        // Loading starts only after a fixed three-second wait; the async operation is not awaited
        // or tracked.
        yield return new WaitForSeconds(3);
        SceneManager.LoadSceneAsync(s);
    }

}

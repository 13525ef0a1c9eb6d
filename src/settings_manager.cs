/*
 * Holds the player's settings in one object that survives scene changes: sound, music and voice
 * volumes, window and resolution mode, post-processing toggles, camera and joystick options, and
 * the eight ball movement keys. Awake caches the settings UI by child paths, builds the resolution
 * list, then loads settings.sav from the persistent data folder and pushes it through
 * SetSettingsData onto both the controls and the live systems. After each scene load it finds the
 * new scene's menu, level, camera, ball, audio and post-processing objects again and reapplies the
 * stored values to them. UI callbacks change the fields at once, but only ApplySettings writes
 * them back to disk as JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// JSON shape of settings.sav, written and read with JsonUtility. The field initializers are the
/// defaults used when no file exists or it cannot be parsed. A res_index of -1 means no resolution
/// was chosen, and SetSettingsData replaces it with the native entry.
/// </summary>
[Serializable]
public class SettingsSave
{
    public float sounds_volume = 1;
    public float music_volume = 1;
    public float robo_volume = 1;
    public bool anti_a;
    public bool ao;
    public bool mb;
    public bool bloom;
    public bool cg;

    public bool full_screen_mode = true;
    public int res_index = -1;

    public float cam_move_sensetivity = 4;
    public float cam_zoom_speed = 3;

    public int camera_move_index = 1;
    public int ball_move_index = 3;
    public int zoom_in_button = 0;
    public int zoom_out_button = 1;

    public BallControllButtons bb = new BallControllButtons();

}

/// <summary>
/// Each direction has a primary key and an alternate key. SetBallButtons copies both into the ball
/// controller's move_ and alt_move_ fields.
/// </summary>
[Serializable]
public class BallControllButtons
{
    public KeyCode fwd_pb = KeyCode.W;
    public KeyCode fwd_ab = KeyCode.UpArrow;

    public KeyCode back_pb = KeyCode.S;
    public KeyCode back_ab = KeyCode.DownArrow;

    public KeyCode left_pb = KeyCode.A;
    public KeyCode left_ab = KeyCode.LeftArrow;

    public KeyCode right_pb = KeyCode.D;
    public KeyCode right_ab = KeyCode.RightArrow;


}

public class settings_manager : MonoBehaviour {

    string file_name;

    List<AudioSource> sounds_audios = new List<AudioSource>();

    /// <summary>
    /// Volume that each entry of sounds_audios had when it was collected, kept in parallel with
    /// that list so the sounds multiplier scales from those volumes.
    /// </summary>
    float[] sounds_start_volumes;
    float sounds_volume_multipler = 1;

    AudioSource music_audio;
    float music_start_volume;
    float music_multipler = 1;

    AudioSource robo_audio;
    float robo_voise_volume;
    float robo_voise_multipler = 1;

    //окна настроек
    GameObject main_window;
    GameObject audio_settings;
    GameObject video_settings;
    GameObject controls_settings;

    //звук
    Slider sounds_slider;
    Slider music_slider;
    Slider robo_voice_slider;

    Toggle fulscreen_toggle;
    Toggle anti_a_toggle;
    Toggle ao_toggle;
    Toggle mb_toggle;
    Toggle bloom_toggle;
    Toggle cg_toggle;

    //ссылка на главное меню
    main_menu main_menu_script;
    //уровень историй
    story_level story_level_script;
    //скрипт камеры
    orbit_camera cam_control;
    //скрипт шара
    ball_control ball_controler;
    //скрипт контроллера
    joystic_manager joy_man;

    [Header("Постпроцессинг")]
    public PostProcessVolume pp_volume;

    AmbientOcclusion pp_ao;
    MotionBlur pp_mo;
    Bloom pp_bloom;
    ColorGrading pp_cg;

    //выпадающий список разрешений
    Dropdown resolution_drop;
    List<Resolution> resolutions = new List<Resolution>();
    int resolution_index = -1;  //выбранное разрешение
    int native_resolution;      //нативное разрешение
    bool fullscreen =true;      //выбраный режим окна

    float camera_sensetivity = 10;
    int cam_move_index = 1;
    int ball_move_index = 3;
    int zoom_in_button = 0;
    int zoom_out_button = 1;

    float zoom_sensetivity = 5;

    Dropdown cam_control_drop;
    Dropdown ball_move_drop;
    Dropdown zoom_in_drop;
    Dropdown zoom_out_drop;

    Slider cam_meve_slider;
    Slider zoom_slider;

    /// <summary>
    /// Empty when no rebinding is pending. Otherwise it holds one of the eight codes such as
    /// "leftpb", and Update keeps polling the keyboard until it is cleared.
    /// </summary>
    string get_button_state = "";          //какая кнопка щелкнута управления шаром

    BallControllButtons bb;

    Text fwd_pb_text;
    Text fwd_ab_text;

    Text back_pb_text;
    Text back_ab_text;

    Text left_pb_text;
    Text left_ab_text;

    Text right_pb_text;
    Text right_ab_text;

    GameObject input_shade;
    
    /// <summary>
    /// Gates ClickSound and ToggleSound. It stays false until the first SetSettingsData finishes,
    /// and it is turned off again while stored values are pushed into controls, so those
    /// programmatic changes play no UI sound.
    /// </summary>
    bool can_sound;

    Button first_button;

    /// <summary>
    /// Every lookup uses a fixed child path, so renaming or moving a UI object under this object
    /// makes Find return null and the chained gameObject or GetComponent call throw. GetResolutions
    /// must run before LoadSettings, because SetSettingsData reads native_resolution and sets the
    /// resolution dropdown's value, which needs the options already added.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        main_window = transform.Find("settings").gameObject;

        first_button = transform.Find("settings/panel_buttons/audio").GetComponent<Button>();

        audio_settings = main_window.transform.Find("settings/audio").gameObject;
        video_settings = main_window.transform.Find("settings/video").gameObject;
        controls_settings = main_window.transform.Find("settings/controls").gameObject;

        //получаем ссылки на ползунки громкости
        sounds_slider = audio_settings.transform.Find("sounds").GetComponent<Slider>();
        music_slider = audio_settings.transform.Find("music").GetComponent<Slider>();
        robo_voice_slider = audio_settings.transform.Find("voice").GetComponent<Slider>();

        //получаем ссылки на чекбоксы
        fulscreen_toggle = video_settings.transform.Find("toggles/fullscreen").GetComponent<Toggle>();
        
        anti_a_toggle = video_settings.transform.Find("toggles/anti").GetComponent<Toggle>();
        ao_toggle = video_settings.transform.Find("toggles/ao").GetComponent<Toggle>();
        mb_toggle = video_settings.transform.Find("toggles/mb").GetComponent<Toggle>();
        bloom_toggle = video_settings.transform.Find("toggles/bloom").GetComponent<Toggle>();
        cg_toggle = video_settings.transform.Find("toggles/cg").GetComponent<Toggle>();

        resolution_drop = video_settings.transform.Find("toggles/res").GetComponent<Dropdown>();
        cam_control_drop = controls_settings.transform.Find("joystick/cam_move").GetComponent<Dropdown>();
        ball_move_drop = controls_settings.transform.Find("joystick/ball_move").GetComponent<Dropdown>();
        zoom_in_drop = controls_settings.transform.Find("joystick/cam_zoom_in").GetComponent<Dropdown>();
        zoom_out_drop = controls_settings.transform.Find("joystick/cam_zoom_out").GetComponent<Dropdown>();
        cam_meve_slider = controls_settings.transform.Find("joystick/sens").GetComponent<Slider>();
        zoom_slider = controls_settings.transform.Find("joystick/sens_zoom").GetComponent<Slider>();

        fwd_pb_text = controls_settings.transform.Find("keyboard/fwd/pos/Text").GetComponent<Text>();
        fwd_ab_text = controls_settings.transform.Find("keyboard/fwd/alt/Text").GetComponent<Text>();

        back_pb_text = controls_settings.transform.Find("keyboard/back/pos/Text").GetComponent<Text>();
        back_ab_text = controls_settings.transform.Find("keyboard/back/alt/Text").GetComponent<Text>();

        left_pb_text = controls_settings.transform.Find("keyboard/left/pos/Text").GetComponent<Text>();
        left_ab_text = controls_settings.transform.Find("keyboard/left/alt/Text").GetComponent<Text>();

        right_pb_text = controls_settings.transform.Find("keyboard/right/pos/Text").GetComponent<Text>();
        right_ab_text = controls_settings.transform.Find("keyboard/right/alt/Text").GetComponent<Text>();

        input_shade = main_window.transform.Find("settings/input_shade").gameObject;

        file_name = Application.persistentDataPath + "/settings.sav";

        GetResolutions();

        LoadSettings();

        SceneManager.sceneLoaded += SceneLoaded;

    }

    //функции кнопок
    public void OpenSettings()
    {
        main_window.SetActive(true);

        // The settings window always opens on the audio tab.
        OpenAudioSettings();
    }

    public void OpenAudioSettings()
    {
        // Selecting the audio tab button gives UI navigation a selected element to start from.
        first_button.Select();
        ClickSound();
        CloseAllSettings();
        audio_settings.SetActive(true);

    }

    public void OpenVideoSettings()
    {
        ClickSound();
        CloseAllSettings();
        video_settings.SetActive(true);

    }

    public void OpenControlsSettings()
    {
        ClickSound();
        CloseAllSettings();
        controls_settings.SetActive(true);

    }

    /// <summary>
    /// Hides all three tabs, so exactly one is visible after any Open call.
    /// </summary>
    void CloseAllSettings()
    {
        audio_settings.SetActive(false);
        video_settings.SetActive(false);
        controls_settings.SetActive(false);
    }

    /// <summary>
    /// This is the only path that writes to disk. Values changed without applying stay active for
    /// the session, but the next launch reads the old file.
    /// </summary>
    public void ApplySettings()
    {
        ClickSound();
        SaveSettings();
    }

    public void CloseSettings()
    {
        ClickSound();
        CloseAllSettings();
        main_window.SetActive(false);

        // The settings can be opened from the main menu or from the story level, so whichever of
        // the two scripts was found in the current scene is told the window closed.
        if (story_level_script != null)
        {
            story_level_script.CloseSettings();
        }

        if (main_menu_script != null)
        {
            main_menu_script.CloseSettings();
        }

    }

    /// <summary>
    /// Copies a SettingsSave into the runtime fields and the UI controls, then calls the Set
    /// methods so the screen and post-processing follow. Sliders and dropdowns raise their change
    /// events when their value changes, and can_sound is off so any handlers fired that way stay
    /// silent.
    /// </summary>
    public void SetSettingsData(SettingsSave s)
    {
        can_sound = false;

        sounds_volume_multipler = s.sounds_volume;
        music_multipler = s.music_volume;
        robo_voise_multipler = s.robo_volume;

        sounds_slider.value = sounds_volume_multipler;
        music_slider.value = music_multipler;
        robo_voice_slider.value = robo_voise_multipler;

        resolution_index = s.res_index;

        // Example: the file holds -1 and the monitor's current mode is entry 3 of the filtered
        // list, so the dropdown shows entry 3.
        if (resolution_index == -1)
        {
            resolution_index = native_resolution;
        }

        resolution_drop.value = resolution_index;

        fullscreen = s.full_screen_mode;
        fulscreen_toggle.isOn = fullscreen ;
        SetFullScreen(fullscreen);

        anti_a_toggle.isOn = s.anti_a;
        ao_toggle.isOn = s.ao;
        mb_toggle.isOn = s.mb;
        bloom_toggle.isOn = s.bloom;
        cg_toggle.isOn = s.cg;

        // These calls are made directly because setting isOn to the value it already has raises no
        // change event. LoadPP repeats the post-processing part after each scene load, once the
        // profile's effects have been found.
        SetAntiA(s.anti_a);
        SetAO(s.ao);
        SetMB(s.mb);
        SetBloom(s.bloom);
        SetCG(s.cg);

        camera_sensetivity = s.cam_move_sensetivity;
        zoom_sensetivity = s.cam_zoom_speed;

        cam_move_index = s.camera_move_index;
        ball_move_index = s.ball_move_index;
        zoom_in_button = s.zoom_in_button;
        zoom_out_button = s.zoom_out_button;

        cam_control_drop.value = cam_move_index;
        ball_move_drop.value = ball_move_index;
        zoom_in_drop.value = zoom_in_button;
        zoom_out_drop.value = zoom_out_button;

        cam_meve_slider.value = camera_sensetivity;
        zoom_slider.value = zoom_sensetivity;

        // bb now refers to the same object as the loaded save. Rebinding edits it in place, and
        // SaveSettings stores this same reference back.
        bb = s.bb;

        SetButtonsNames();

        can_sound = true;

    }


    IEnumerator WaitForSound()
    {
        yield return new WaitForSeconds(5);
        can_sound = true;
      
    }

    //замена названия кнопки на управление
    void SetButtonsNames()
    {
        fwd_pb_text.text = bb.fwd_pb.ToString();
        fwd_ab_text.text = bb.fwd_ab.ToString();

        back_pb_text.text = bb.back_pb.ToString();
        back_ab_text.text = bb.back_ab.ToString();

        left_pb_text.text = bb.left_pb.ToString();
        left_ab_text.text = bb.left_ab.ToString();

        right_pb_text.text = bb.right_pb.ToString();
        right_ab_text.text = bb.right_ab.ToString();

        SetBallButtons();
    }

    /// <summary>
    /// These eight handlers only arm a rebind and show the input shade. The key itself is captured
    /// later in Update.
    /// </summary>
    public void SetFWDPB()
    {
        ClickSound();
        get_button_state = "fwdpb";
        input_shade.SetActive(true);
    }

    public void SetFWDAB()
    {
        ClickSound();
        get_button_state = "fwdab";
        input_shade.SetActive(true);
    }

    public void SetBackPB()
    {
        ClickSound();
        get_button_state = "backpb";
        input_shade.SetActive(true);
    }

    public void SetBackAb()
    {
        ClickSound();
        get_button_state = "backab";
        input_shade.SetActive(true);
    }

    public void SetLeftPB()
    {
        ClickSound();
        get_button_state = "leftpb";
        input_shade.SetActive(true);
    }

    public void SetLeftAB()
    {
        ClickSound();
        get_button_state = "leftab";
        input_shade.SetActive(true);
    }

    public void SetRightPB()
    {
        ClickSound();
        get_button_state = "rightpb";
        input_shade.SetActive(true);
    }

    public void SetRightAB()
    {
        ClickSound();
        get_button_state = "rightab";
        input_shade.SetActive(true);
    }

    //работа с переназначением управления
    private void Update()
    {
        // While a rebind is armed, keys are polled every frame. None means no key went down this
        // frame, so the early return keeps the state armed and the shade visible. Escape cancels
        // without changing anything, and any other KeyCode, including mouse and joystick buttons,
        // is stored. Example: after SetLeftPB, pressing J sets bb.left_pb to KeyCode.J and the
        // label to "J".
        if (get_button_state != "")
        {
            KeyCode a = GetAnyKey();
            switch (a)
            {
                case KeyCode.None:
                    return;
                   
                case KeyCode.Escape:
                    break;

                default:
                    SetKey(get_button_state, a);
                    break;
            }
            get_button_state = "";
            input_shade.SetActive(false);
        }
    }

    //установка клавиш управления
    void SetKey(string state, KeyCode key)
    {

        if (state == "fwdpb")
        {
            bb.fwd_pb = key;
        }

        if (state == "fwdab")
        {
            bb.fwd_ab = key;
        }

        if (state == "backpb")
        {
            bb.back_pb = key;
        }

        if (state == "backab")
        {
            bb.back_ab = key;
        }

        if (state == "leftpb")
        {
            bb.left_pb = key;
        }

        if (state == "leftab")
        {
            bb.left_ab = key;
        }

        if (state == "rightpb")
        {
            bb.right_pb = key;
        }

        if (state == "rightab")
        {
            bb.right_ab = key;
        }
        SetButtonsNames();

    }

    /// <summary>
    /// Checks every KeyCode value on each call. If several keys go down in the same frame, the one
    /// that comes last in enum order wins, because a is overwritten.
    /// </summary>
    KeyCode GetAnyKey()
    {
        KeyCode a = KeyCode.None;
        foreach (KeyCode  k in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(k))
            {
                a = k;
            }
        }
        return a;
    }

    //установка параметров управления камерой
    public void SetCamSens(float v)
    {
        ClickSound();
        camera_sensetivity = v;
        if (cam_control != null)
        {
            cam_control.speed_rot = camera_sensetivity;
        }
    }

    public void SetZoomSpeed(float v)
    {
        ClickSound();
        zoom_sensetivity = v;
        if (cam_control != null)
        {
            cam_control.zoom_speed = zoom_sensetivity;
        }
    }

    /// <summary>
    /// These four store only the dropdown position. In this class the index is used solely to fill
    /// the dropdown and the save file.
    /// </summary>
    public void SetCamMoveType(int i)
    {
        ClickSound();
        cam_move_index = i;
    }

    public void SetBallMoveType(int i)
    {
        ClickSound();
        ball_move_index = i;
    }

    public void SetZoomInButton(int i)
    {
        ClickSound();
        zoom_in_button = i;
    }

    public void SetZoomOutButton(int i)
    {
        ClickSound();
        zoom_out_button = i;
    }

    //добавляем возможные разрешения из инфо о мониторе
    void FullResDrop()
    {
        List<Dropdown.OptionData> data = new List<Dropdown.OptionData>();
        
        for(int i = 0; i < resolutions.Count; i++)
        {
            Dropdown.OptionData d = new Dropdown.OptionData();
            d.text = resolutions[i].width.ToString() + "x" + resolutions[i].height.ToString();
            data.Add(d);
        }

        resolution_drop.AddOptions(data);

    }

    //получем ссылки на сцены
    void SceneLoaded(Scene s, LoadSceneMode m)
    {
        main_menu_script = FindObjectOfType<main_menu>();
        story_level_script = FindObjectOfType<story_level>();
        cam_control = FindObjectOfType<orbit_camera>();
        ball_controler = FindObjectOfType<ball_control>();
        joy_man = FindObjectOfType<joystic_manager>();

        LoadControllers();

        StartCoroutine(GetAllAudioSources());

        LoadPP();
    }

    //ссылка на постпроцессинг настройки
    void LoadPP()
    {
        // TryGetSettings leaves a field null when the profile lacks that effect, and the Set
        // methods skip null effects. The toggles' current state is then reapplied to the new
        // profile.
        pp_volume = FindObjectOfType<PostProcessVolume>();

        if (pp_volume != null)
        {
            pp_volume.profile.TryGetSettings(out pp_ao);
            pp_volume.profile.TryGetSettings(out pp_mo);
            pp_volume.profile.TryGetSettings(out pp_bloom);
            pp_volume.profile.TryGetSettings(out pp_cg);
        }

        SetAO(ao_toggle.isOn);
        SetMB(mb_toggle.isOn);
        SetBloom(bloom_toggle.isOn);
        SetCG(cg_toggle.isOn);
    }

    //загружаем настройки управления
    void LoadControllers()
    {
        // Muted because each setter below calls ClickSound, and replaying stored values should
        // make no UI noise.
        can_sound = false;
        SetCamSens(camera_sensetivity);
        SetZoomSpeed(zoom_sensetivity);
        SetCamMoveType(cam_move_index);
        SetBallMoveType(ball_move_index);
        SetZoomInButton(zoom_in_button);
        SetZoomOutButton(zoom_out_button);

        SetBallButtons();
        can_sound = true;
    }

    //устанавливаем настройки на шаре
    void SetBallButtons()
    {
        // Does nothing in scenes without a ball_control, so bindings still take effect once a
        // level with a ball loads.
        if (ball_controler != null)
        {
            ball_controler.move_fwd = bb.fwd_pb;
            ball_controler.alt_move_fwd = bb.fwd_ab;

            ball_controler.move_back = bb.back_pb;
            ball_controler.alt_move_back = bb.back_ab;

            ball_controler.move_left = bb.left_pb;
            ball_controler.alt_move_left = bb.left_ab;

            ball_controler.move_right = bb.right_pb;
            ball_controler.alt_move_right = bb.right_ab;
        }
    }

    //получаем ссылки на все аудио источники звука
    IEnumerator GetAllAudioSources()
    {
        // Waiting until the end of the frame lets the new scene's objects exist before the search.
        // A source with music_manager becomes the music source, one with ball_voice becomes the
        // voice source, and every other source joins the sounds list. The stored multipliers are
        // then applied to the fresh set.
        yield return new WaitForEndOfFrame();
        AudioSource[] sts = FindObjectsOfType<AudioSource>();
        sounds_audios.Clear();

        for (int i = 0; i < sts.Length; i++)
        {
            if (sts[i].GetComponent<music_manager>() == null && sts[i].GetComponent<ball_voice>() == null)
            {
                sounds_audios.Add(sts[i]);
            }

            if (sts[i].GetComponent<music_manager>() != null)
            {
                music_audio = sts[i];
            }

            if (sts[i].GetComponent<ball_voice>() != null)
            {
                robo_audio = sts[i];
            }
        }

        sounds_start_volumes = new float[sounds_audios.Count];

        for (int i = 0; i < sounds_start_volumes.Length; i++)
        {
            sounds_start_volumes[i] = sounds_audios[i].volume;
        }

        SetRoboVolume(robo_voise_multipler);
        SetSoundsVolume(sounds_volume_multipler);
        SetMusicVolume(music_multipler);

    }

    //получаем возможные разрешения
    void GetResolutions()
    {
        // Only modes at least 768 pixels tall are offered: 1366x768 is kept and 1280x720 is
        // dropped. native_resolution is the index within this filtered list and stays 0 if the
        // current mode is not among them.
        Resolution[] res = Screen.resolutions;

        for (int i = 0; i < res.Length; i++)
        {
            if (res[i].height > 767)
            {
                if (Screen.currentResolution.Equals(res[i]))
                {
                    native_resolution = resolutions.Count;
                }
                resolutions.Add(res[i]);
            }
        }

        FullResDrop();
    }

    //установка разрешения
    public void SetResolution(int i)
    {
        ClickSound();
        Screen.SetResolution(resolutions[i].width, resolutions[i].height, fullscreen);
        resolution_index = i;
    }

    //установка режима окна
    public void SetFullScreen(bool b)
    {
        ToggleSound();
        fullscreen = b;

        // Fullscreen here means a borderless fullscreen window rather than exclusive mode.
        if (b)
        {
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
        }
        else
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
    }

    //постобработка
    public void SetAntiA(bool b)
    {
        ToggleSound();
    }

    public void SetAO(bool b)
    {
        ToggleSound();

        if (pp_ao != null)
        {
            pp_ao.active = b;
        }
    }

    public void SetMB(bool b)
    {
        ToggleSound();

        if (pp_mo != null)
        {
            pp_mo.active = b;
        }
    }

    public void SetBloom(bool b)
    {
        ToggleSound();

        if (pp_bloom != null)
        {
            pp_bloom.active = b;
        }
    }

    public void SetCG(bool b)
    {
        ToggleSound();

        if (pp_cg != null)
        {
            pp_cg.active = b;
        }
    }

    //установка громкости
    public void SetSoundsVolume(float v)
    {
        sounds_volume_multipler = v;

        for(int i = 0; i < sounds_audios.Count; i++)
        {
            sounds_audios[i].volume = sounds_start_volumes[i] * sounds_volume_multipler;
        }
    }

    public void SetMusicVolume(float v)
    {
        music_multipler = v;

        if (music_audio != null)
        {
            // Unlike the sounds, music and voice volume is set absolutely, so v 0.5 gives 0.5
            // whatever the source's earlier volume was.
            music_audio.volume = 1f * music_multipler;
        }
    }

    public void SetRoboVolume(float v)
    {
        robo_voise_multipler = v;

        if (robo_audio != null)
        {
            robo_audio.volume = 1f * robo_voise_multipler;
        }
    }

    //звуки кнопок
    void ClickSound()
    {
        // The click is played by whichever scene controller is present, so both the main menu and
        // the story level use their own sound.
        if (can_sound)
        {
            if (story_level_script != null)
            {
                story_level_script.ClickSound();
            }

            if (main_menu_script != null)
            {
                main_menu_script.ClickSound();
            }
        }
    }

    //звуки кнопок
    void ToggleSound()
    {

        if (can_sound)
        {

            if (story_level_script != null)
            {
                story_level_script.ToggleSound();
            }

            if (main_menu_script != null)
            {
                main_menu_script.ToggleSound();
            }
        }
    }

    //загружаем настроки настроек
    void LoadSettings()
    {
        SettingsSave sav = new SettingsSave();

        if (File.Exists(file_name))
        {
            try
            {
                sav = JsonUtility.FromJson<SettingsSave>(File.ReadAllText(file_name));

            }
            catch (ArgumentException)
            {
                sav = new SettingsSave();
            }

            if (sav == null)
            {
                sav = new SettingsSave();
            }
        }

        SetSettingsData(sav);

    }

    //сохраняем настройки
    void SaveSettings()
    {
        // Post-processing flags are read straight from the toggles, while the other values come
        // from the fields the UI callbacks keep current. The whole file is overwritten each time.
        SettingsSave sav = new SettingsSave();

        sav.sounds_volume = sounds_volume_multipler;
        sav.music_volume = music_multipler;
        sav.robo_volume = robo_voise_multipler;

        sav.anti_a = anti_a_toggle.isOn;
        sav.ao = ao_toggle.isOn;
        sav.mb = mb_toggle.isOn;
        sav.bloom = bloom_toggle.isOn;
        sav.cg = cg_toggle.isOn;

        sav.res_index = resolution_index;
        sav.full_screen_mode = fullscreen;

        sav.cam_move_sensetivity = camera_sensetivity;
        sav.cam_zoom_speed = zoom_sensetivity;

        sav.camera_move_index = cam_move_index;
        sav.ball_move_index = ball_move_index;
        sav.zoom_in_button = zoom_in_button;
        sav.zoom_out_button = zoom_out_button;

        sav.bb = bb;

        File.WriteAllText(file_name, JsonUtility.ToJson(sav));

    }

}

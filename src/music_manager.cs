/*
 * Keeps one music player alive across scenes and chooses its clip whenever a scene loads: a fixed
 * track for the main menu and the constructor, and a random track for story_level. While in
 * story_level, Update starts another random track each time playback stops.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class music_manager : MonoBehaviour {
    private AudioSource aud;
    public AudioClip main_menu_music;
    public AudioClip constructor_music;
    public AudioClip[] levels_misics;
    string cur_scene_name = "";


    void Awake () {
        DontDestroyOnLoad(gameObject);
        aud = GetComponent<AudioSource>();
        SceneManager.sceneLoaded += LoadedScene;
    }

    void LoadedScene(Scene s, LoadSceneMode m)
    {
        cur_scene_name = s.name;
        // Scenes with any other name leave the current clip playing, though cur_scene_name is
        // still updated.
        if (s.name == "main_menu")
        {
            aud.Stop();
            aud.clip = main_menu_music;
            aud.Play();
        }
        if (s.name == "constructor")
        {
            aud.Stop();
            aud.clip = constructor_music;
            aud.Play();
        }
        if(s.name == "story_level")
        {
            aud.Stop();
            // Integer Random.Range excludes its upper bound, so with 3 tracks it returns 0, 1 or
            // 2.
            aud.clip = levels_misics[Random.Range(0, levels_misics.Length)];
            aud.Play();
        }
    }
    void Update () {
		// isPlaying is false when a track ends and also while the source is paused or stopped, and
		// each of these starts a new random track.
		if(cur_scene_name == "story_level" && !aud.isPlaying)
        {
            aud.clip = levels_misics[Random.Range(0, levels_misics.Length)];
            aud.Play();
        }
	}
}

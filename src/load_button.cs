/*
 * A level-list button that saves its level number under LevelNum and then asks the GUI-tagged
 * object, by message, to load or delete its file.
 */
using UnityEngine;

public class load_button : MonoBehaviour {
    public string file_name;
    public string load_func_name = "LoadGameLevel";
    private GameObject main_gui;
    public int level_num;

	void Awake () {
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    public void Click()
    {
        PlayerPrefs.SetInt("LevelNum", level_num);
        main_gui.SendMessage(load_func_name, file_name, SendMessageOptions.DontRequireReceiver);
    }

    public void Remove()
    {
        main_gui.SendMessage("RemoveSave", file_name, SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }
	
}

/*
 * Sends a click to the GUI-tagged object by message: a plain button sends ChoseObject with its own
 * GameObject, and a category button sends OpenCategory with its category number.
 */
using UnityEngine;

public class obj_button : MonoBehaviour {
    private GameObject main_obj;

    public int obj_index;

    public bool category_button;
    public int category;

    void Awake () {
        main_obj = GameObject.FindGameObjectWithTag("GUI");
    }

    public void Click()
    {
        if (!category_button)
        {
            main_obj.SendMessage("ChoseObject", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            main_obj.SendMessage("OpenCategory", category, SendMessageOptions.DontRequireReceiver);
        }
    }
}

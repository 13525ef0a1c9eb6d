/*
 * Passes an AnimEnd call on to the GUI-tagged object as a SwichCategory message. That object is
 * found at Start.
 */
using UnityEngine;

public class event_translator : MonoBehaviour
{
    GameObject constructor;

    void Start()
    {
        constructor = GameObject.FindGameObjectWithTag("GUI");
    }

    public void AnimEnd()
    {
        constructor.SendMessage("SwichCategory", SendMessageOptions.DontRequireReceiver);
    }
}

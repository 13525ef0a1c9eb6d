/*
 * Forwards UI actions about one target object to the "GUI"-tagged object with SendMessage, each
 * naming a handler and passing target. DontRequireReceiver means nothing happens if no handler
 * exists, and OnOff picks the on or off handler by its argument.
 */
using UnityEngine;

public class switch_obj_info : MonoBehaviour
{
    public GameObject target;
    GameObject main_gui;
    void Awake()
    {
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }

    void Update()
    {

    }
    public void ShowObj()
    {
        main_gui.SendMessage("ShowButtonObj", target, SendMessageOptions.DontRequireReceiver);
    }
    public void OnOff(bool e)
    {
        if (e)
        {
            main_gui.SendMessage("SwitchButtonObjOn",target, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            main_gui.SendMessage("SwitchButtonObjOff", target, SendMessageOptions.DontRequireReceiver);
        }
    }
    public void RemoveObjFromSwitch()
    {
        main_gui.SendMessage("RemoveObjSwitch", target, SendMessageOptions.DontRequireReceiver);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switch: pressed by the ball or a physics object in its trigger, or lit by the laser, it turns
/// its linked objects over; as a trigger it turns them back when released, otherwise on each press.
/// </summary>
public class button : MonoBehaviour
{
    public List<SwitchObject> objs = new List<SwitchObject>();
    public bool triggered;
    public bool is_on_on_start;

    private bool is_on;
    /// <summary>
    /// Bodies in the trigger and the laser are tracked even while paused, so the pressed state stays
    /// true to what is on the switch; it acts on changes only in play.
    /// </summary>
    private List<Collider> bodies = new List<Collider>();
    private bool lit;
    private bool pressed;
    private bool pause = true;
    private GameObject my_button;

    /// <summary>
    /// Fills each entry's obj from the level object with that id; the last match wins, as objects
    /// being replaced by a load are still in the level until the frame ends.
    /// </summary>
    public void GetObjsByIds()
    {
        obj_id[] ids = GameObject.FindGameObjectWithTag("root").GetComponentsInChildren<obj_id>();

        for (int i = 0; i < objs.Count; i++)
        {
            for (int j = 0; j < ids.Length; j++)
            {
                if (ids[j].id == objs[i].id)
                {
                    objs[i].obj = ids[j].gameObject;
                }
            }
        }
    }

    public void GetMyButton(GameObject b)
    {
        my_button = b;
    }

    /// <summary>
    /// At play start the switch takes its start state and every linked object its own default.
    /// </summary>
    public void StartSwitch()
    {
        // A linked object rebuilt by undo is found again by its id.
        GetObjsByIds();
        is_on = is_on_on_start;
        pressed = false;
        lit = false;

        for (int i = 0; i < objs.Count; i++)
        {
            SendState(objs[i], objs[i].is_on);
        }
    }

    /// <summary>
    /// Each change turns every linked object over: after an odd number of changes each one is the
    /// opposite of its default.
    /// </summary>
    void ChangeState()
    {
        is_on = !is_on;

        for (int i = 0; i < objs.Count; i++)
        {
            SendState(objs[i], objs[i].is_on != (is_on != is_on_on_start));
        }
    }

    void SendState(SwitchObject o, bool on)
    {
        if (o.obj != null)
        {
            o.obj.SendMessage(on ? "On" : "Off", SendMessageOptions.DontRequireReceiver);
        }
    }

    void Pause(bool p)
    {
        pause = p;
    }

    void Update()
    {
        if (!pause)
        {
            // Destroyed bodies send no exit.
            bodies.RemoveAll(b => b == null);

            bool p = bodies.Count > 0 || lit;

            if (p != pressed)
            {
                pressed = p;
                if (pressed || triggered)
                {
                    ChangeState();
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        phy_obj po = other.GetComponent<phy_obj>();

        if (other.tag == "Player" || (po != null && po.use_physics))
        {
            bodies.Add(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        bodies.Remove(other);
    }

    void OnObjects()
    {
        lit = true;
    }

    void OffObjects()
    {
        lit = false;
    }
}

/*
 * An animated door that opens while a physics object or the ball is inside its trigger and the
 * door is on. enter_index holds the rigidbodies inside. OnTriggerEnter adds to it, OnTriggerExit
 * removes from it, and Update drops destroyed bodies and closes the door once the list is empty.
 * On and Off swap the material and control opening, and Pause freezes the Animator. SaveStartPos
 * enables the trigger, and GoToStartPos disables it, clears the list and closes the door.
 */
using System.Collections.Generic;
using UnityEngine;

public class door : MonoBehaviour
{
    private Animator anim;
    public bool is_on = true;
    private bool is_open;
    /// <summary>
    /// Each enter event adds one entry and each exit removes one, so a body that enters twice is
    /// listed twice until it exits twice.
    /// </summary>
    public List<Rigidbody> enter_index;
    /// <summary>
    /// Starts true, so no enter or exit is recorded until Pause(false) has been called.
    /// </summary>
    private bool pause = true;
    private SkinnedMeshRenderer rend;
    private MeshRenderer mesh_rend;
    public Material on_material;
    public Material off_material;
    AudioSource aud;
    public AudioClip open_sound;
    public AudioClip close_sound;
    Collider trigger;

    void Awake()
    {
        aud = GetComponent<AudioSource> ();
        anim = GetComponent<Animator>();
        rend = GetComponentInChildren<SkinnedMeshRenderer>();
        Transform mr = transform.Find("root");
        if (mr != null) {
            mesh_rend = mr.GetComponent<MeshRenderer> ();
        }
        FindTrigger();
    }

    /// <summary>
    /// If there are several trigger colliders, the last one found is kept. If there are none,
    /// trigger stays null.
    /// </summary>
    void FindTrigger()
    {
       Collider[] cols = GetComponents<Collider>();
       for(int i = 0; i < cols.Length; i++)
       {
           if(cols[i].isTrigger)
           {
               trigger = cols[i];
           }
       }
    }

    public void OpenSound()
    {
        aud.clip = open_sound;
        aud.Play();
    }

    public void CloseSound()
    {
        aud.clip = close_sound;
        aud.Play();
    }

    void SaveStartPos()
    {
        trigger.enabled = true;
    }

    void GoToStartPos()
    {
        trigger.enabled = false;
        enter_index.Clear();
        anim.SetBool("Open", false);
        // The Open flag is cleared and the close trigger is fired, so the door animates shut even
        // if it was open when the reset happened.
        anim.SetTrigger("close");
    }

    void On()
    {
        // Turning the door on while something is already inside opens it at once, without waiting
        // for a new enter event.
        if(enter_index.Count > 0)
        {
            anim.SetBool("Open", true);
        }

        if (rend != null)
        {
            rend.material = on_material;
        }
        if (mesh_rend != null)
        {
            mesh_rend.material = on_material;
        }
        is_on = true;
    }

    void Off()
    {
        anim.SetBool("Open", false);
        if (rend != null)
        {
            rend.material = off_material;
        }
        if (mesh_rend != null)
        {
            mesh_rend.material = off_material;
        }
        is_on = false;
    }

    void Pause (bool e)
    {
        pause = e;
        if (pause) {
            // Animator speed 0 holds the animation on its current frame, and 1 resumes it.
            anim.speed = 0;
        } else {
            anim.speed = 1;
        }
    }

    void Update()
    {
        // Destroyed bodies send no exit event, so they are removed here. The door then closes if
        // nothing is left, unless it is paused.
        if (enter_index.Count > 0)
        {
            for (int i = 0; i < enter_index.Count; i++)
            {
                if (enter_index[i] == null)
                {
                    enter_index.RemoveAt(i);
                }
            }
          
            if (!pause)
            {
                if (enter_index.Count == 0)
                {
                    anim.SetBool("Open", false);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!pause) {
            Rigidbody rb = other.GetComponent<Rigidbody> ();
            if (rb != null) {
                phy_obj po = rb.GetComponent<phy_obj> ();
                ball_control bl = rb.GetComponent<ball_control>();

                // Entry counts only for a phy_obj with use_physics set, or for the ball.
                if ((po != null && po.use_physics) || bl != null) {
                    enter_index.Add (rb);
                    if (is_on) {
                        anim.SetBool ("Open", true);
                    }
                }
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (!pause) {
            Rigidbody rb = other.GetComponent<Rigidbody> ();
            if (rb != null) {
                phy_obj po = rb.GetComponent<phy_obj> ();
                ball_control bl = rb.GetComponent<ball_control>();

                // Exit only requires a phy_obj to be present, not use_physics. Removing a body
                // that was never added leaves the list unchanged.
                if (po != null || bl != null) {
                    enter_index.Remove (rb);
                    if (enter_index.Count == 0) {
                        anim.SetBool ("Open", false);
                    }
                }
            }
        }
    }
}

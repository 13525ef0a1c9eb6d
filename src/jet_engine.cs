/*
 * Pushes rigidbodies inside its trigger toward the engine's local back direction with a constant
 * force on each physics step, while it is on and not paused. On and Off start and stop the
 * particles, blades and sound together. SaveStartPos switches it on and GoToStartPos switches it
 * off. Bodies are gathered on trigger enter and removed on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class jet_engine : MonoBehaviour
{
    List<Rigidbody> bodies = new List<Rigidbody> ();
    bool is_on;
    public float force = 100;
    /// <summary>
    /// Starts false, so the engine pushes as soon as it is switched on, without needing a Pause
    /// call first.
    /// </summary>
    bool pause;
    rotarion blades;
    ParticleSystem parts;
    AudioSource aud;

    void Awake()
    {
        aud = GetComponent<AudioSource> ();
        blades = GetComponentInChildren<rotarion> ();
        parts = GetComponentInChildren<ParticleSystem> ();
    }

    void On()
    {
        is_on = true;
        parts.Play ();
        blades.OnOff (true);
        aud.Play ();
    }

    void Off()
    {
        is_on = false;
        parts.Stop ();
        blades.OnOff (false);
        aud.Stop ();
    }

    void GoToStartPos()
    {
        Off ();
    }

    void SaveStartPos()
    {
        On ();
    }

    void Pause (bool p)
    {
        if (p) {
            aud.Stop ();
        } else {
            if (is_on) {
                aud.Play ();
            }
        }
        pause = p;
    }

    void FixedUpdate()
    {
        if (is_on) {
            if (!pause) {
                for (int i = 0; i < bodies.Count; i++) {
                    if (bodies [i]) {
                        // Vector3.back turned into world space points opposite transform.forward.
                        // The force of 100 is applied again on every physics step while a body
                        // stays inside.
                        bodies [i].AddForce (transform.TransformDirection (Vector3.back) * force);
                    } else {
                        // Destroyed bodies send no exit event, so they are removed here instead.
                        bodies.RemoveAt (i);
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Rigidbody rg = other.GetComponent<Rigidbody> ();
        if (rg != null) {
            bodies.Add (rg);
        }
    }

    void OnTriggerExit(Collider other)
    {
        Rigidbody rg = other.GetComponent<Rigidbody> ();
        if (rg != null) {
            bodies.Remove (rg);
        }
    }
}

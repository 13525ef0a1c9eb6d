/*
 * Carries non-kinematic rigidbodies that rest on the belt along its forward axis on every physics
 * step, and scrolls the track texture to match. Bodies are gathered in OnCollisionStay and dropped
 * in OnCollisionExit. Movement runs only after Activate has been called, and only while the belt
 * is on and not paused. On, Off and Pause also start and stop the belt's sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class conveuor : MonoBehaviour
{
    /// <summary>
    /// Taken from Renderer.material, which gives this renderer its own material instance, so
    /// scrolling it does not move the track on other conveyors.
    /// </summary>
    private Material treck_material;
    private Vector2 texture_offset;

    public float speed = 0.1f;
    public float treck_speed = 1f;
    private List<Rigidbody> bodyes = new List<Rigidbody> ();
    private bool is_active;
    public bool is_on = true;
    private bool pause;
    AudioSource aud;

    void Awake()
    {
        aud = GetComponent<AudioSource> ();
        MeshRenderer treck = transform.Find ("treck").GetComponent<MeshRenderer> ();
        treck_material = treck.material;
    }

    public void On()
    {
        is_on = true;
        aud.Play ();
    }

    public void Off()
    {
        is_on = false;
        aud.Stop ();
    }

    public void Pause (bool p)
    {
        pause = p;
        if (p) {
            aud.Stop ();
        } else {
            if (is_on) {
                aud.Play ();
            }
        }
    }

    /// <summary>
    /// Any call enables movement. Passing false also empties the body list, so bodies gathered
    /// earlier are not carried.
    /// </summary>
    public void Activate(bool b)
    {
        is_active = true;
        if (!b) {
            bodyes.Clear ();
        }
    }

    void FixedUpdate()
    {
        if (is_active) {
            if (!pause) {
                if (is_on) {
                    // The offset grows by treck_speed per second. Inside FixedUpdate,
                    // Time.deltaTime equals the fixed step, so at 0.02 s the offset grows by 0.02
                    // each step.
                    texture_offset.y += treck_speed * Time.deltaTime;
                    treck_material.SetTextureOffset ("_MainTex", texture_offset);

                    // Bodies destroyed while on the track are dropped, as they send no exit.
                    bodyes.RemoveAll (b => b == null);
                    for (int i = 0; i < bodyes.Count; i++) {
                        // Position is set directly by speed per physics step, with no time
                        // scaling. For example, 0.1 per step at a 0.02 s step is 5 units per
                        // second. This moves the transform itself instead of applying a force.
                        bodyes [i].transform.position += transform.forward * speed;
                    }
                }
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        // Every contact is checked, and the Contains test keeps a body that touches at several
        // points in the list only once.
        for (int i = 0; i < collision.contacts.Length; i++) {
            Rigidbody rg = collision.contacts [i].otherCollider.attachedRigidbody;
            if (rg != null) {
                if (!rg.isKinematic) {
                    if (!bodyes.Contains (rg)) {
                        bodyes.Add (rg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removal looks up the Rigidbody on the collision transform, the same body that adding finds
    /// through the contact collider.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        Rigidbody rg = collision.transform.GetComponent<Rigidbody> ();
        if (rg != null) {
            if (!rg.isKinematic) {
                if (bodyes.Contains (rg)) {
                    bodyes.Remove (rg);
                }
            }
        }
    }
}

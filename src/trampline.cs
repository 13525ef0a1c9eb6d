/*
 * Bounces rigidbodies: on first contact a body is recorded in bodies, the sound plays and it is
 * moved 0.1 up. When the collision ends it gets an impulse of force along the trampoline's up axis
 * and is dropped from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class trampline : MonoBehaviour
{
    public float force = 10;

    List<Rigidbody> bodies = new List<Rigidbody>();

    public AudioSource aud;
    void Awake()
    {
        aud = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter(Collision col)
    {
        for (int i = 0; i < col.contacts.Length; i++)
        {
            Rigidbody r = col.contacts[i].otherCollider.GetComponent<Rigidbody>();
            // A body with several contact points is added once, so it gets one impulse on exit.
            if (r != null && !bodies.Contains(r))
            {
                bodies.Add(r);
                aud.Play();
                r.MovePosition(r.position + Vector3.up * 0.1f);
            }
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        for(int i = 0; i < bodies.Count; i++)
        {
            // A collider without a Rigidbody gives null and matches no recorded body.
            Rigidbody r = collision.collider.GetComponent<Rigidbody>();
            if (bodies[i] == r)
            {
                r.AddForce(transform.up * force, ForceMode.Impulse);
                bodies.Remove(r);
            }
        }
    }


}

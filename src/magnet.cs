/*
 * While switched on, pulls every Rigidbody in its list toward this object's position. Trigger
 * enter and exit events with the "metal" tag add bodies to the list and remove them.
 */
using System.Collections.Generic;
using UnityEngine;

public class magnet : MonoBehaviour {
    public List<Rigidbody> metals = new List<Rigidbody>();
    public float force = 10f;
    Vector3 rel_dir;

    bool is_on;

    void Awake()
    {
        
    }
    void On()
    {
        is_on = true;
    }
    void Off()
    {
        is_on = false;
    }
    // The pull is a continuous force, so it is applied once per physics step.
    void FixedUpdate () {
        if (is_on)
        {
            for (int i = 0; i < metals.Count; i++)
            {
                // Normalizing gives the same pull at any distance. A body exactly at the centre
                // gets a zero vector and therefore no force.
                rel_dir = transform.position - metals[i].transform.position;
                metals[i].AddForce(rel_dir.normalized * force);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("metal"))
        {
            metals.Add(other.GetComponent<Rigidbody>());
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("metal"))
        {
            if (metals.Contains(other.GetComponent<Rigidbody>()))
            {
                metals.Remove(other.GetComponent<Rigidbody>());
            }
        }
    }
}

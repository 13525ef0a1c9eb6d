/*
 * Plays a particle effect at the player's position when a level starts, keeping the player hidden
 * and frozen while it plays. Awake caches the player's Rigidbody, renderer, light and audio, and a
 * coroutine does the rest one frame later. PartsStop shows the player again and allows pausing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class level_start : MonoBehaviour {
    private GameObject pl;
    private Rigidbody body;
    private MeshRenderer rend;
    private AudioSource aud;
    private Light lit;
    private ParticleSystem parts;

    private story_level main_script;

    void Awake()
    {
        main_script = FindObjectOfType<story_level>();
        pl = GameObject.FindGameObjectWithTag("Player");
        aud = pl.GetComponent<AudioSource>();
        body = pl.GetComponent<Rigidbody>();
        rend = pl.GetComponent<MeshRenderer>();
        lit = pl.GetComponentInChildren<Light>();
        StartCoroutine(WaitFrame());
    }

    IEnumerator WaitFrame()
    {
        // The move waits for the end of the first frame, so it uses the player's position as it
        // stands then, not its position during Awake.
        yield return new WaitForEndOfFrame();
        transform.position = pl.transform.position;
        parts = GetComponentInChildren<ParticleSystem>();
        parts.Play();
        ActivePlayer(false);
    }

    void ActivePlayer(bool e)
    {
        // Pausing in story_level gets the same flag as the player's visibility, so pausing is off
        // for as long as the player is hidden.
        main_script.SetCanPause(e);
        if (e)
        {
            body.isKinematic = false;
        }
        else
        {
            body.isKinematic = true;
        }
        rend.enabled = e;
        lit.enabled = e;
        aud.enabled = e;
    }
    void PartsStop()
    {
        ActivePlayer(true);
    }
	// Update is called once per frame
	void Update () {
		
	}
}

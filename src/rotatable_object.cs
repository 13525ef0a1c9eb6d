/*
 * Spins the child Rigidbody named rot about axis, relative to this object's own rotation, with a
 * looping sound. SaveStartPos records its rotation and starts it; GoToStartPos stops it and
 * restores that rotation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class rotatable_object : MonoBehaviour {
	private Rigidbody rot_object;

	public float speed = 1;
	private float angle;
	public Vector3 axis = new Vector3(0,1, 0);

	private Quaternion rot;

	private bool is_on;
	private bool pause;
	private Quaternion start_rot;
	private Quaternion cur_rot;



	// Звук
	private AudioSource aud;


	void Awake () {
		aud = GetComponent<AudioSource>();
		rot_object = transform.Find("rot").GetComponent<Rigidbody>();
	}

	private void SaveStartPos() {
		start_rot = rot_object.rotation;
		On();
	}

	 private void GoToStartPos() {
		is_on = false;
		rot_object.rotation = start_rot;
		angle = 0;
	}

	private void Pause(bool p) {
		if (p) {
			aud.Pause();
		} else {
			if (is_on)
			aud.Play();
		}
		pause = p;
	}

	private void Off() {
		is_on = false;
		aud.Stop();
	}

	private void On() {
		is_on = true;
		aud.Play();
	}
	
	void Update () {
		if (is_on && !pause) {
			angle += speed*Time.deltaTime;

			// At speed 90, angle passes 360 after four seconds and restarts from zero.
			if (angle > 360f) {
				angle = 0;
			}

			cur_rot = Quaternion.AngleAxis(angle, axis);

			rot = transform.rotation * cur_rot;
			
		}
	}

	/// <summary>
	/// While on and not paused, applies the rotation computed in Update as a physics step through
	/// MoveRotation.
	/// </summary>
	void FixedUpdate () {
		if (is_on && !pause) {
			rot_object.MoveRotation(rot.normalized);
		}
	}
}

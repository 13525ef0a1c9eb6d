/*
 * Freezes and resumes a Rigidbody and returns it to a recorded pose, driven by the Pause,
 * SaveStartPos and GoToStartPos messages.
 */
using UnityEngine;

public class phy_obj : MonoBehaviour {

	private Rigidbody body;
	private Vector3 start_pos;
	private Quaternion start_rot;
	public bool use_physics;
	private Vector3 pause_speed;
	private Vector3 pause_angular_speed;
	

	void Awake() {
		body = GetComponent<Rigidbody>();
	}



	/// <summary>
	/// Pausing stores the velocities and makes the body kinematic; resuming restores them. Without
	/// use_physics nothing changes.
	/// </summary>
	private void Pause(bool p) {
		if (use_physics) {
			if (p) {
				pause_speed = body.velocity;
				pause_angular_speed = body.angularVelocity;
				body.isKinematic = true;
			} else {
				body.isKinematic = false;
				body.velocity = pause_speed;
				body.angularVelocity = pause_angular_speed;
			}
		}
	}

	void FixedUpdate() {
		if (!body.isKinematic) {
			body.WakeUp();
		}
	}

	private void SaveStartPos() {
		start_pos = transform.position;
		start_rot = transform.rotation;
	}

	private void GoToStartPos() {
		transform.position = start_pos;
		transform.rotation = start_rot;
		// Clearing the stored speeds makes the next Pause(false) resume from rest.
		pause_speed = Vector3.zero;
		pause_angular_speed = Vector3.zero;
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
	}
}

/*
 * Plays hit sounds on collisions, louder for faster impacts; in advanced mode it plays only when
 * the collider it touches has a different tag from the last one.
 */
using UnityEngine;

public class phy_obj_hit_effect : MonoBehaviour {

	private AudioSource aud;
	public AudioClip[] hit_sounds;
	public bool advansed;

	private string cur_tag;


	/// <summary>
	/// Open collisions; at zero the remembered tag clears, so the same surface can sound again.
	/// </summary>
	public int contacts;


	void Awake () {
		aud = GetComponent<AudioSource>();
	}
	
	void OnCollisionEnter (Collision coll) {
		// Counts one per collision, as exit removes one per collision.
		contacts++;

		float impulse = coll.relativeVelocity.magnitude;
		
		if (!advansed) {
			aud.pitch = Random.Range(0.8f, 1.2f);


			// A relative speed of 5 plays a random clip at 0.3 volume; a speed of 1 or less plays
			// nothing.
			if (impulse < 7f && impulse > 1f) {
				aud.PlayOneShot(hit_sounds[Random.Range(0, hit_sounds.Length)], 0.3f); // Получилось ли столкновение
			}

			if (impulse >= 7f) {
				aud.PlayOneShot(hit_sounds[Random.Range(0, hit_sounds.Length)]); // Получилось ли столкновение
			}
		} else {


			// Advanced mode uses clip 0 for light hits and clip 1 for harder ones.
			if (coll.contacts[0].otherCollider.tag != cur_tag) {
				cur_tag = coll.contacts[0].otherCollider.tag;
				
				aud.pitch = Random.Range(0.8f, 1f);
				if (impulse > 1 && impulse < 3) {
					aud.PlayOneShot(hit_sounds[0], 0.1f); // Получилось ли столкновение
				}

				if (impulse >= 3 && impulse < 10f) {
					gameObject.SendMessage("SayHit", SendMessageOptions.DontRequireReceiver);
					aud.PlayOneShot(hit_sounds[1], 0.7f); // Получилось ли столкновение
				}

				if (impulse >= 10) {
					aud.PlayOneShot(hit_sounds[1]);
				}
			}
		}
	}

	void OnCollisionExit(Collision coll) {
		contacts--;
		if (contacts == 0) {
			cur_tag = "";
		}
	}
}

/*
 * Sends message void_name to target, or to the parent when parent is set, once the particle system
 * stops.
 */
using UnityEngine;

public class patricle_call : MonoBehaviour {

	public GameObject target;
	public bool parent;
	public string void_name = "PartsStop";

	void Awake() {
		if (parent) {
			target = transform.parent.gameObject;
		}
	}
	
	void Update () {
		
	}

	public void OnParticleSystemStopped() {
		target.SendMessage(void_name, SendMessageOptions.DontRequireReceiver);
	}
}

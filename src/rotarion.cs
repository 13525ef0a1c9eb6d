using UnityEngine;

public class rotarion : MonoBehaviour {

	public Vector3 axis;
	public float speed;
	public bool onoff = true;

	public void OnOff(bool e) {onoff = e;}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is in degrees per second about axis in local space.
		if (onoff)
		transform.Rotate(axis, speed*Time.deltaTime);
	}
}

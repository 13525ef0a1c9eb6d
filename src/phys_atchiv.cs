/*
 * Once an object with an obj_id falls below min_pos_y, reports that obj_id to a steam_atchvments
 * instance according to its type: barrel, box or sphere.
 */
using UnityEngine;

public class phys_atchiv : MonoBehaviour {

	public Phytype obj_type;
	public enum Phytype {barrel, box, sphere};
	public float min_pos_y = -50f;
	private bool can = true;
	
	
	void Awake () {
		
	}
	


	void Update () {
		if (can && transform.position.y < min_pos_y) {
			// Cleared before reporting, so each object reports at most once.
			can = false;
			// Опускание

			if (gameObject.GetComponent<obj_id>() != null) {
				steam_atchvments sa = FindObjectOfType<steam_atchvments>();

				if (sa != null) {
					if (obj_type == Phytype.barrel) {
						sa.SetBarel(gameObject.GetComponent<obj_id>());
					}
					
					if (obj_type == Phytype.box) {
						sa.SetBox(gameObject.GetComponent<obj_id>());
					}

					if (obj_type == Phytype.sphere) {
						sa.SetSpheres(gameObject.GetComponent<obj_id>());
					}
				}
			}
		}
	}
}

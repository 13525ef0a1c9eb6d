/*
 * Drives an orbiting camera rig. The rig's position eases each frame toward target_point, its
 * Euler angles come from angle, and the child named camera sits at offset dist from it. While
 * locked, target_point tracks the Player-tagged target; unlocked, keys and middle-mouse drags pan
 * it. StartGame switches between these modes, and when the target is gone Update searches for a
 * new Player each frame instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class orbit_camera : MonoBehaviour {

	public Transform target;
	public Vector3 target_point;
	public bool locked = true;
	public float speed = 20;
	public float min_dist = 3;
	public float max_dist = 20;
	public float max_angle = 80;
	public float min_angle = -40;
	public float speed_rot = 10;
	public float zoom_speed = 3;
	public float move_speed;
	public bool can = true;
	public float scrool_speed = 0.1f;

	private Transform cam;
	private float cursor_value;

	public Vector3 dist;
	public Vector3 angle;

	private Vector3 saved_editor_pos;

	private int fingers_num;

	// Перемещение камеры
	private Vector3 pos_in_world;
	private Vector3 old_mouse_pos;
	private Vector3 delta_pos;

	// Cursor
	public Texture2D norm_cursor;
	public Texture2D hand_cursor;



	// gamepad
	private bool in_game;
	private joystic_manager jm;
	private Vector3 game_pad_input_vector;
	
	
	void Awake() {
		jm = FindObjectOfType<joystic_manager>();
		target = GameObject.FindGameObjectWithTag("Player").transform;
		target_point = target.position;
		cam = transform.Find("camera");
		dist.z = 7.64f;
	}

	public void ResetCamera() {
		target = GameObject.FindGameObjectWithTag("Player").transform;
		target_point = target.position;
	}

	public void SetNewTargetPoint(Vector3 point) {
		target_point = point;
	}

	private void LockCam(bool b) {
		locked = b;
	}

	/// <summary>
	/// The first entry into play remembers the editor position and follows the Player; leaving play
	/// unlocks and glides back to that saved point.
	/// </summary>
	public void StartGame(bool s) {
		// Only the switch into play stores the editor position, so repeated StartGame(true) calls
		// keep the first one.
		if (s && !in_game) {
			saved_editor_pos = transform.position;
		}
		in_game = s;
		if (s) {
			ResetCamera();
			locked = true;
		} else {
			locked = false;
			SetNewTargetPoint(saved_editor_pos);
		}
	}

	public void SetPause(bool p) {
		pause = p;
	}
	
	
	void Update () {

		if (target != null) {

			// Если объект выбран
			if (locked) {
				target_point = target.position;
				delta_pos = Vector3.zero;

			}

			// Для скрола клавами
			else {
				if (Input.GetKey("down") || Input.GetKey("s")) {
					target_point += transform.forward * move_speed * Time.unscaledDeltaTime;
				}
				
				if (Input.GetKey("up") || Input.GetKey("w")) {
					target_point -= transform.forward * move_speed * Time.unscaledDeltaTime;
				}

				if (Input.GetKey("left") || Input.GetKey("a")) {
					target_point += transform.right * move_speed * Time.unscaledDeltaTime;
				}
				
				if (Input.GetKey("right") || Input.GetKey("d")) {
					target_point -= transform.right * move_speed * Time.unscaledDeltaTime;
				}


				
				// Скрол мышью или тачем
				pos_in_world = Input.mousePosition;



				if (Input.GetMouseButtonDown(2)) {
					old_mouse_pos = pos_in_world;
				}

				if (Input.GetMouseButton(2)) {
					// Screen-pixel movement since the last frame, scaled by frame time; it becomes
					// a world offset further down.
					delta_pos = (pos_in_world - old_mouse_pos)*Time.unscaledDeltaTime;
					old_mouse_pos = pos_in_world;
				}

				if (Input.GetMouseButtonUp(2)) {
					delta_pos = Vector3.zero;
				}
			}

			// Приравниваем разницу двух позиций курсора к позиции камеры
			delta_pos = transform.right * delta_pos.x + transform.up * -delta_pos.y;
			target_point += delta_pos;

			// Позиция камеры
			transform.position = Vector3.Lerp(transform.position, target_point, speed*Time.unscaledDeltaTime);

			// Mouse orbiting and scroll zoom are ignored while the pointer is over UI or can is
			// false; outside play, the right button must be held to orbit.
			if (can && !EventSystem.current.IsPointerOverGameObject()) {
				// Управление ракурсом и дистанцией камеры
				if (Input.GetMouseButton(1) && !in_game) {
					angle.x += Input.GetAxis("Mouse Y")*speed_rot;
					angle.y += Input.GetAxis("Mouse X")*speed_rot;
				}
				if (in_game) {
					angle.x += Input.GetAxis("Mouse Y")*speed_rot;
					angle.y += Input.GetAxis("Mouse X")*speed_rot;
				}
				// Scrolling up shrinks dist.z and brings the camera closer; the value is clamped
				// further down.
				dist.z -= Input.mouseScrollDelta.y;	
			}
			

			if (!pause) {
				GamePadInput();
			}

			// Лимит ракурса камеры
			if (angle.x > max_angle) {
				angle.x = max_angle;
			}
			if (angle.x < min_angle) {
				angle.x = min_angle;
			}

			// Поворот камеры
			transform.eulerAngles = angle;


			// Лимит дистанции
			if (dist.z > max_dist) {
				dist.z = max_dist;
			}
			if (dist.z < min_dist) {
				dist.z = min_dist;
			}
			cam.localPosition = dist;


		} else {
			FindNewTarget();
		}
		
	}

	bool pause;
	void GamePadInput () {
		
	}

	void FindNewTarget() {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null) {
			target = player.transform;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Launcher: On() plays the shot, and when the particle effect stops PartsStop spawns one object,
/// so at most one shot is pending at a time.
/// </summary>
public class obj_generator : MonoBehaviour {

	public GameObject obj; // Генерируемый объект
	private List<GameObject> created_objs = new List<GameObject>(); // Созданные объекты
	private Transform point; // Точка над пушкой
	private Transform root; // Контейнер
	private ParticleSystem parts; // Анимация пушки
	private AudioSource aud; // Источник звука
	private bool game_on;
	private bool can_play = true;


	void Awake () {
		aud = GetComponent<AudioSource>();
		parts = GetComponentInChildren<ParticleSystem>();
		root = GameObject.FindGameObjectWithTag("root").transform;
		point = transform.Find("point");
	}

	public void On() {
		if (can_play) {
			can_play = false;
			aud.Play();
			parts.Play();
		}
	}

	/// <summary>
	/// Reached by message when the particle system stops; spawns nothing outside a running scene,
	/// and either way the launcher can play again.
	/// </summary>
	private void PartsStop() {
		if (game_on) {
			GameObject new_obj = Instantiate(obj, point.position, point.rotation); // создаём объект над пушкой
			new_obj.transform.SetParent(root); // помещаем его в контейнер
			created_objs.Add(new_obj); // заносим в массив созданных объектов
			// Spawned items record their own start pose and are unpaused so they join the running
			// simulation.
			new_obj.SendMessage("SaveStartPos", SendMessageOptions.DontRequireReceiver); // сохраняем его положение
			new_obj.SendMessage("Pause", false, SendMessageOptions.DontRequireReceiver); // снимаем объект с паузы
		}
		can_play = true;
	}

	private void SaveStartPos() {
		game_on = true;
	}

	/// <summary>
	/// Reset destroys every spawned item rather than restoring it, since they did not exist before
	/// the run.
	/// </summary>
	private void GoToStartPos() {
		game_on = false;
		parts.Stop();
		RemoveCreatedObjects();
	}

	private void RemoveCreatedObjects() {
		for (int i = 0; i < created_objs.Count; i++) {
			Destroy(created_objs[i]);
		}
		created_objs.Clear();
	}


	void Update () {
		
	}
}

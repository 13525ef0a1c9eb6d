using UnityEngine;

/// <summary>
/// Per-item settings for the menu and editing tools; the flags say which edits this item allows.
/// </summary>
public class obj_info : MonoBehaviour {

	public bool hide;
	public Sprite ico; // Иконка
	public int category; // Категория меню
	public int name_index; // Порядковый номер в массиве имён
	public bool deletable = true;
	public bool can_duplicate = true;
	public bool scalable = false;
	public bool rotatable = false;


	void Start () {
		
	}
	

	void Update () {
		
	}
}

/*
 * Gives each object a string ID, either the one passed to SetID or a random ten-character one that
 * is redrawn until no obj_id in the scene holds it.
 */
using UnityEngine;
using System; // for String

public class obj_id : MonoBehaviour {

	public string id;


	public void SetID(string i) {
		// An empty argument draws random IDs; any other value is kept as given, with no uniqueness
		// check.
		if (i == "") {
			string _id = GenerateID();
			while (CheckID(_id) == true) {
				_id = GenerateID();
			}
			id = _id;
		} else {
			id = i;
		}
	}

	private bool CheckID(string id) {
		obj_id[] ids = FindObjectsOfType<obj_id>();

		foreach (obj_id i in ids) {
			if (i.id == id) {
				return true;
			}
		}

		return false;
	}  
	
	private string GenerateID() {
		string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"; // сгенерированный набор символов
		char[] stringChars = new char[10]; // 10 символов длина ID строки
		System.Random random = new System.Random(); // генератор рандома

		// Выбираем рандомные символы для id
		for (int i = 0; i < stringChars.Length; i++) {
			stringChars[i] = chars[random.Next(chars.Length)]; 
		}

		return new String(stringChars); 
	}
}

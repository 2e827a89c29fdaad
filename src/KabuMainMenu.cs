/*
 * At Awake, shows the sprite of a random owned character; ids 2 to 7 count as owned when their
 * char key exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class KabuMainMenu : MonoBehaviour {
	public Sprite[] textures;
	List<int> charactersPurchased = new List<int>();
	// Use this for initialization
	void Awake () {
		for (int i = 1; i < 8; i++) {
			if (i == 1) {
				charactersPurchased.Add(1);
			}else if(EncryptedPlayerPrefs.HasKey("char"+i)){
				charactersPurchased.Add(i);
			}
		}

		// Ids are 1-based and character 1 is always added, so the list is never empty; textures
		// must hold at least 7 sprites.
		GetComponent<SpriteRenderer> ().sprite = textures [charactersPurchased[Random.Range (0,charactersPurchased.Count)]-1];
	}
}

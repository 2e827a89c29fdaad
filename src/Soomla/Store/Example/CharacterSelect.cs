/*
 * Prepares the character select screen once in Awake, then hides it. Tiles sit in three rows:
 * child 1 holds the first row, the tiles of child 2 stand for characters 3 onward, and those of
 * child 3 for characters 6 onward. For each owned character (saved "char" + n above zero),
 * children 3, 5, 6 and 7 of its tile are hidden. LevelSelectEnable switches to the level select
 * screen, and DeactivateCharacterSelect hides this screen.
 */
using UnityEngine;

namespace Soomla.Store.Example
{
	public class CharacterSelect : MonoBehaviour
	{
		public GameObject storeAssets;

		public GameObject characterBackButton;

		public GameObject mainMenu;

		public GameObject maskParent;

		public GameObject levelSelect;

		public GameObject coinBar;

		private void Awake()
		{
			// Looked up by tag, replacing any value assigned in the Inspector.
			storeAssets = GameObject.FindGameObjectWithTag("Store Window Assets");
			// Only character 2's tile (row 1, tile 1) is checked in the first row; character 1's
			// tile is left unchanged.
			if (EncryptedPlayerPrefs.GetInt("char2") > 0)
			{
				transform.GetChild(1).GetChild(1).GetChild(3)
					.gameObject.SetActive(false);
				transform.GetChild(1).GetChild(1).GetChild(5)
					.gameObject.SetActive(false);
				transform.GetChild(1).GetChild(1).GetChild(6)
					.gameObject.SetActive(false);
				transform.GetChild(1).GetChild(1).GetChild(7)
					.gameObject.SetActive(false);
			}
			for (int i = 0; i < transform.GetChild(2).childCount; i++)
			{
				// Tile i of the second row is character i + 3, e.g. tile 0 is character 3.
				if (EncryptedPlayerPrefs.GetInt("char" + (i + 3)) > 0)
				{
					transform.GetChild(2).GetChild(i).GetChild(3)
						.gameObject.SetActive(false);
					transform.GetChild(2).GetChild(i).GetChild(5)
						.gameObject.SetActive(false);
					transform.GetChild(2).GetChild(i).GetChild(6)
						.gameObject.SetActive(false);
					transform.GetChild(2).GetChild(i).GetChild(7)
						.gameObject.SetActive(false);
				}
			}
			for (int j = 0; j < transform.GetChild(3).childCount; j++)
			{
				// Tile j of the third row is character j + 6, e.g. tile 1 is character 7.
				if (EncryptedPlayerPrefs.GetInt("char" + (j + 6)) > 0)
				{
					transform.GetChild(3).GetChild(j).GetChild(3)
						.gameObject.SetActive(false);
					transform.GetChild(3).GetChild(j).GetChild(5)
						.gameObject.SetActive(false);
					transform.GetChild(3).GetChild(j).GetChild(6)
						.gameObject.SetActive(false);
					transform.GetChild(3).GetChild(j).GetChild(7)
						.gameObject.SetActive(false);
				}
			}
			// The screen starts hidden after setup; Awake does not run again when it is activated
			// later.
			gameObject.SetActive(false);
		}

		private void LevelSelectEnable()
		{
			// Hides child 1 of seven tiles (two each in rows 1 and 3, three in row 2) as level
			// select enters.
			levelSelect.SetActive(true);
			transform.GetChild(1).GetChild(0).GetChild(1)
				.gameObject.SetActive(false);
			transform.GetChild(1).GetChild(1).GetChild(1)
				.gameObject.SetActive(false);
			transform.GetChild(2).GetChild(0).GetChild(1)
				.gameObject.SetActive(false);
			transform.GetChild(2).GetChild(1).GetChild(1)
				.gameObject.SetActive(false);
			transform.GetChild(2).GetChild(2).GetChild(1)
				.gameObject.SetActive(false);
			transform.GetChild(3).GetChild(0).GetChild(1)
				.gameObject.SetActive(false);
			transform.GetChild(3).GetChild(1).GetChild(1)
				.gameObject.SetActive(false);
			levelSelect.GetComponent<Animator>().SetInteger("enter", 2);
			levelSelect.transform.GetChild(7).GetChild(0).GetComponent<Animator>()
				.SetBool("Grow", true);
			coinBar.GetComponent<BoxCollider2D>().enabled = true;
		}

		private void DeactivateCharacterSelect()
		{
			gameObject.SetActive(false);
		}
	}
}

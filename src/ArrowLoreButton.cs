/*
 * Steps a lore panel through characters 1 to 7 when one of its arrow buttons is released. On
 * release the handler moves idCharacter forward or back with wraparound. It copies the new id to
 * both arrow siblings and the buy button so they stay in step, and fills the name, description and
 * price texts from the CharacterButton arrays. It then swaps the preview model for one loaded from
 * Resources. Whether the price and buy controls show depends on the id and on the saved "char" +
 * id value, and every part is found by a fixed sibling index under the parent.
 */
using System;
using UnityEngine;

public class ArrowLoreButton : MonoBehaviour
{
	/// <summary>
	/// Scale captured in Start; OnMouseUp restores it after the 10% shrink applied by OnMouseDown.
	/// </summary>
	private Vector3 originalSize;

	/// <summary>
	/// True steps forward (id + 1), false steps back (id - 1).
	/// </summary>
	public bool right;

	/// <summary>
	/// 1-based character id; names, descriptions and prices are read at idCharacter - 1.
	/// </summary>
	public int idCharacter;

	/// <summary>
	/// Object whose CharacterButton component holds the names, descriptions and pricesCharacter
	/// arrays read here.
	/// </summary>
	public GameObject characterButton;

	/// <summary>
	/// Its child 6 receives the same price text as the panel.
	/// </summary>
	public GameObject product;

	private void Start()
	{
		originalSize = transform.localScale;
	}

	private void OnMouseDown()
	{
		transform.localScale *= 0.9f;
	}

	private void OnMouseUp()
	{
		transform.localScale = originalSize;
		GetComponent<AudioFromAnim>().PlayOnTouch(1f);
		// Removes the preview currently under the panel's child 0 before a new one is instantiated
		// there.
		UnityEngine.Object.Destroy(transform.parent.GetChild(0).GetChild(0).gameObject);
		if (right)
		{
			idCharacter++;
			// Wraps past the last character: 7 + 1 = 8 becomes 1.
			if (idCharacter >= 8)
			{
				idCharacter = 1;
			}
			// Both arrows and the buy button must share the id; otherwise the other arrow would
			// step from an old value.
			transform.parent.GetChild(8).GetComponent<ArrowLoreButton>().idCharacter = idCharacter;
			transform.parent.GetChild(9).GetComponent<ArrowLoreButton>().idCharacter = idCharacter;
			transform.parent.GetChild(10).GetComponent<LoreBuyButton>().idCharacter = idCharacter;
			transform.parent.GetChild(1).GetComponent<EasyFontTextMesh>().Text = characterButton.GetComponent<CharacterButton>().names[idCharacter - 1];
			transform.parent.GetChild(2).GetComponent<EasyFontTextMesh>().Text = characterButton.GetComponent<CharacterButton>().descriptions[idCharacter - 1];
			transform.parent.GetChild(3).GetChild(0).GetComponent<EasyFontTextMesh>().Text = characterButton.GetComponent<CharacterButton>().pricesCharacter[idCharacter - 1].ToString();
			product.transform.GetChild(6).GetComponent<EasyFontTextMesh>().Text = characterButton.GetComponent<CharacterButton>().pricesCharacter[idCharacter - 1].ToString();
			// The prefab path ends in the id, e.g. Character_3, so a prefab must exist there for
			// each id from 1 to 7.
			GameObject preview = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Gameplay/Characters/CharacterBuy/Character_" + idCharacter), transform.parent.GetChild(0));
			preview.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
			preview.transform.GetChild(0).localPosition = new Vector3(0.01f, 0.4f, 0f);
			// Character 1 gets no price or buy controls and is shown as selected.
			if (idCharacter <= 1)
			{
				transform.parent.GetChild(3).gameObject.SetActive(false);
				transform.parent.GetChild(4).gameObject.SetActive(false);
				transform.parent.GetChild(10).gameObject.SetActive(false);
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Unlocked", true);
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Selected", true);
			}
			else if (EncryptedPlayerPrefs.GetInt("char" + idCharacter) > 0)
			{
				// A saved "char" + id above zero marks the character as owned, so it is treated
				// the same as character 1.
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Unlocked", true);
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Selected", true);
				transform.parent.GetChild(3).gameObject.SetActive(false);
				transform.parent.GetChild(4).gameObject.SetActive(false);
				transform.parent.GetChild(10).gameObject.SetActive(false);
			}
			else
			{
				// Not owned: the preview plays unlocked but not selected, and the price (child 3),
				// child 4 and the buy button (child 10) are shown.
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Unlocked", true);
				transform.parent.GetChild(3).gameObject.SetActive(true);
				transform.parent.GetChild(4).gameObject.SetActive(true);
				transform.parent.GetChild(10).gameObject.SetActive(true);
			}
			// Moves every transform of the model, including its root, which
			// GetComponentsInChildren also returns, to layer 0 (Default).
			foreach (Transform part in preview.transform.GetChild(0).GetComponentsInChildren<Transform>())
			{
				part.gameObject.layer = 0;
			}
		}
		else
		{
			idCharacter--;
			// Wraps below the first character: 1 - 1 = 0 becomes 7.
			if (idCharacter == 0)
			{
				idCharacter = 7;
			}
			// From here the steps mirror the forward branch, using the new id.
			transform.parent.GetChild(8).GetComponent<ArrowLoreButton>().idCharacter = idCharacter;
			transform.parent.GetChild(9).GetComponent<ArrowLoreButton>().idCharacter = idCharacter;
			transform.parent.GetChild(10).GetComponent<LoreBuyButton>().idCharacter = idCharacter;
			transform.parent.GetChild(1).GetComponent<EasyFontTextMesh>().Text = characterButton.GetComponent<CharacterButton>().names[idCharacter - 1];
			transform.parent.GetChild(2).GetComponent<EasyFontTextMesh>().Text = characterButton.GetComponent<CharacterButton>().descriptions[idCharacter - 1];
			transform.parent.GetChild(3).GetChild(0).GetComponent<EasyFontTextMesh>().Text = characterButton.GetComponent<CharacterButton>().pricesCharacter[idCharacter - 1].ToString();
			product.transform.GetChild(6).GetComponent<EasyFontTextMesh>().Text = characterButton.GetComponent<CharacterButton>().pricesCharacter[idCharacter - 1].ToString();
			GameObject preview = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Gameplay/Characters/CharacterBuy/Character_" + idCharacter), transform.parent.GetChild(0));
			preview.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
			preview.transform.GetChild(0).localPosition = new Vector3(0.01f, 0.4f, 0f);
			if (idCharacter == 1)
			{
				transform.parent.GetChild(3).gameObject.SetActive(false);
				transform.parent.GetChild(4).gameObject.SetActive(false);
				transform.parent.GetChild(10).gameObject.SetActive(false);
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Unlocked", true);
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Selected", true);
			}
			else if (EncryptedPlayerPrefs.GetInt("char" + idCharacter) > 0)
			{
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Unlocked", true);
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Selected", true);
				transform.parent.GetChild(3).gameObject.SetActive(false);
				transform.parent.GetChild(4).gameObject.SetActive(false);
				transform.parent.GetChild(10).gameObject.SetActive(false);
			}
			else
			{
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Unlocked", true);
				transform.parent.GetChild(3).gameObject.SetActive(true);
				transform.parent.GetChild(4).gameObject.SetActive(true);
				transform.parent.GetChild(10).gameObject.SetActive(true);
			}
			foreach (Transform part in preview.transform.GetChild(0).GetComponentsInChildren<Transform>())
			{
				part.gameObject.layer = 0;
			}
		}
	}
}

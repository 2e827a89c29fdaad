/*
 * Opens the lore panel on character 1 from an info button. On release it freezes the select
 * screen's Animator and disables the listed background colliders and its own. It points both
 * arrows and the buy button at id 1, fills the name and description from the CharacterButton under
 * the select screen, and hides the price and buy controls. It then loads the preview and animates
 * the panel and overlay in, after which ArrowLoreButton takes over stepping through characters.
 */
using UnityEngine;

public class InfoCharacter : MonoBehaviour
{
	private Vector3 originalSize;

	public int idCharacter;

	public GameObject loreComponents;

	public GameObject characterSelect;

	public GameObject storeBlackSquare;

	public GameObject[] disableColliders;

	private void Start()
	{
		originalSize = transform.localScale;
	}

	private void OnMouseDown()
	{
		GetComponent<Animator>().enabled = false;
		transform.localScale *= 0.9f;
	}

	private void OnMouseUp()
	{
		transform.localScale = originalSize;
		GetComponent<Animator>().enabled = true;
		characterSelect.GetComponent<Animator>().enabled = false;
		// Unlike CharacterButton, this disables both a circle and a box collider when an object
		// has both.
		for (int i = 0; i < disableColliders.Length; i++)
		{
			if (disableColliders[i].GetComponent<CircleCollider2D>() != null)
			{
				disableColliders[i].GetComponent<CircleCollider2D>().enabled = false;
			}
			if (disableColliders[i].GetComponent<BoxCollider2D>() != null)
			{
				disableColliders[i].GetComponent<BoxCollider2D>().enabled = false;
			}
		}
		transform.localScale = originalSize;
		GetComponent<CircleCollider2D>().enabled = false;
		// Always opens at character 1, whatever idCharacter held before.
		idCharacter = 1;
		loreComponents.gameObject.SetActive(true);
		loreComponents.transform.GetChild(0).GetChild(8).GetComponent<ArrowLoreButton>().idCharacter = idCharacter;
		loreComponents.transform.GetChild(0).GetChild(9).GetComponent<ArrowLoreButton>().idCharacter = idCharacter;
		loreComponents.transform.GetChild(0).GetChild(10).GetComponent<LoreBuyButton>().idCharacter = idCharacter;
		// Texts come from the CharacterButton at child 0 of the select screen's child 1; index 0
		// is character 1.
		loreComponents.transform.GetChild(0).GetChild(1).GetComponent<EasyFontTextMesh>().Text = characterSelect.transform.GetChild(1).GetChild(0).GetComponent<CharacterButton>().names[idCharacter - 1];
		loreComponents.transform.GetChild(0).GetChild(2).GetComponent<EasyFontTextMesh>().Text = characterSelect.transform.GetChild(1).GetChild(0).GetComponent<CharacterButton>().descriptions[idCharacter - 1];
		loreComponents.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
		loreComponents.transform.GetChild(0).GetChild(4).gameObject.SetActive(false);
		// The buy button is hidden now, and its collider is enabled so it responds once
		// ArrowLoreButton shows it for an unowned character.
		loreComponents.transform.GetChild(0).GetChild(10).gameObject.SetActive(false);
		loreComponents.transform.GetChild(0).GetChild(10).GetComponent<BoxCollider2D>().enabled = true;
		GameObject preview = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Gameplay/Characters/CharacterBuy/Character_" + idCharacter), loreComponents.transform.GetChild(0).GetChild(0));
		preview.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
		preview.transform.GetChild(0).localPosition = new Vector3(0.01f, 0.4f, 0f);
		preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Unlocked", true);
		// Character 1 is shown both unlocked and selected, matching ArrowLoreButton's handling of
		// id 1.
		preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Selected", true);
		foreach (Transform part in preview.transform.GetChild(0).GetComponentsInChildren<Transform>())
		{
			part.gameObject.layer = 0;
		}
		BoxCollider2D[] panelColliders = loreComponents.transform.GetChild(0).GetComponentsInChildren<BoxCollider2D>();
		for (int k = 0; k < panelColliders.Length; k++)
		{
			loreComponents.transform.GetChild(0).GetComponentsInChildren<BoxCollider2D>()[k].enabled = true;
		}
		loreComponents.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", true);
		// The close control (panel child 1) gets its circle collider enabled so the panel can be
		// dismissed.
		loreComponents.transform.GetChild(1).GetComponent<CircleCollider2D>().enabled = true;
	}
}

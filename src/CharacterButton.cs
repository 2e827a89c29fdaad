/*
 * Handles a tap on one character's tile in the character select screen and holds the per-character
 * text arrays that other scripts read. On release, character 1 or an owned character (saved "char"
 * + id above zero) becomes the selected character in CharacterSingleton; the camera then moves and
 * the select screen falls away through FallfromScreen. An unowned character instead opens the lore
 * panel. Background colliders are switched off, the panel's arrows and buy button get this id, the
 * texts and price are filled, a preview model is loaded, and the panel and a dark overlay animate
 * in. The character's voice clip then plays.
 */
using System.Collections;
using UnityEngine;
using SA.Common.Pattern;

public class CharacterButton : MonoBehaviour
{
	private Vector3 originalSize;

	/// <summary>
	/// 1-based character id; the arrays below and characterVoices are indexed at id - 1.
	/// </summary>
	public int id;

	public GameObject mainCamera;

	public AudioClip[] characterVoices;

	public GameObject characterSelect;

	public GameObject storeBanner;

	public GameObject storeBlackSquare;

	public GameObject product;

	public GameObject gradStore;

	public GameObject coinBar;

	public GameObject loreComponents;

	/// <summary>
	/// For each object, its circle collider is switched off, or its box collider if it has no
	/// circle collider, while the lore panel is open.
	/// </summary>
	public GameObject[] disableColliders;

	/// <summary>
	/// Indexed by character id - 1; ArrowLoreButton and InfoCharacter read these arrays too.
	/// </summary>
	public string[] names;

	public string[] descriptions;

	public string[] pricesCharacter;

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
		// Character 1 skips the ownership check and can always be selected.
		if (id != 1)
		{
			// An owned character is selected at once, without opening the lore panel.
			if (EncryptedPlayerPrefs.GetInt("char" + id) > 0)
			{
				Singleton<CharacterSingleton>.Instance.character.selected = id;
				transform.GetChild(1).gameObject.SetActive(true);
				characterSelect.transform.GetChild(4).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
				coinBar.transform.GetComponent<CoinBarMainMenu>().character = false;
				StartCoroutine(FallfromScreen());
				transform.GetChild(1).GetComponent<CameraMove>().MoveCamera();
			}
			else
			{
				// The select screen's Animator is stopped while the lore panel is up.
				characterSelect.GetComponent<Animator>().enabled = false;
				DisableColliders();
				loreComponents.gameObject.SetActive(true);
				// Arrows and buy button start from this id, so arrow steps begin at the tapped
				// character.
				loreComponents.transform.GetChild(0).GetChild(8).GetComponent<ArrowLoreButton>().idCharacter = id;
				loreComponents.transform.GetChild(0).GetChild(9).GetComponent<ArrowLoreButton>().idCharacter = id;
				loreComponents.transform.GetChild(0).GetChild(10).gameObject.SetActive(true);
				loreComponents.transform.GetChild(0).GetChild(10).GetComponent<LoreBuyButton>().idCharacter = id;
				loreComponents.transform.GetChild(0).GetChild(1).GetComponent<EasyFontTextMesh>().Text = names[id - 1];
				loreComponents.transform.GetChild(0).GetChild(2).GetComponent<EasyFontTextMesh>().Text = descriptions[id - 1];
				loreComponents.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<EasyFontTextMesh>().Text = pricesCharacter[id - 1].ToString();
				loreComponents.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
				loreComponents.transform.GetChild(0).GetChild(4).gameObject.SetActive(true);
				product.transform.GetChild(6).GetComponent<EasyFontTextMesh>().Text = pricesCharacter[id - 1].ToString();
				// Loads "Character_" + id, e.g. Character_4, and parents it under the panel's
				// preview slot (child 0 of the panel).
				GameObject preview = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Gameplay/Characters/CharacterBuy/Character_" + id), loreComponents.transform.GetChild(0).GetChild(0));
				preview.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
				preview.transform.GetChild(0).localPosition = new Vector3(0.01f, 0.4f, 0f);
				// Shown unlocked but not selected, since this branch runs only for a character
				// that is not owned yet.
				preview.transform.GetChild(0).GetComponent<Animator>().SetBool("Unlocked", true);
				foreach (Transform part in preview.transform.GetChild(0).GetComponentsInChildren<Transform>())
				{
					part.gameObject.layer = 0;
				}
				// Re-enables each box collider found in the panel so its buttons respond to taps.
				BoxCollider2D[] panelColliders = loreComponents.transform.GetChild(0).GetComponentsInChildren<BoxCollider2D>();
				for (int j = 0; j < panelColliders.Length; j++)
				{
					loreComponents.transform.GetChild(0).GetComponentsInChildren<BoxCollider2D>()[j].enabled = true;
				}
				loreComponents.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
				storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", true);
				loreComponents.transform.GetChild(1).gameObject.SetActive(true);
				loreComponents.transform.GetChild(1).GetComponent<CircleCollider2D>().enabled = true;
			}
		}
		else
		{
			Singleton<CharacterSingleton>.Instance.character.selected = 1;
			transform.GetChild(1).gameObject.SetActive(true);
			characterSelect.transform.GetChild(4).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
			coinBar.transform.GetComponent<CoinBarMainMenu>().character = false;
			// Only the character 1 path also disables the coin bar's box collider.
			coinBar.GetComponent<BoxCollider2D>().enabled = false;
			transform.GetChild(1).GetComponent<CameraMove>().MoveCamera();
			StartCoroutine(FallfromScreen());
		}
		// The second AudioSource on the main camera plays the voice; characterVoices needs an
		// entry at id - 1.
		mainCamera.GetComponents<AudioSource>()[1].PlayOneShot(characterVoices[id - 1]);
	}

	private bool CanAfford(int idChar)
	{
		switch (idChar)
		{
		case 2:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 100)
			{
				return true;
			}
			return false;
		case 3:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 200)
			{
				return true;
			}
			return false;
		case 4:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 350)
			{
				return true;
			}
			return false;
		case 5:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 500)
			{
				return true;
			}
			return false;
		case 6:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 750)
			{
				return true;
			}
			return false;
		case 7:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 1000)
			{
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	private void SetPriceAndCharacter()
	{
	}

	/// <summary>
	/// Shrinks the select screen's child 6, then after 0.3 s sets the screen Animator's "enter" to
	/// 0.
	/// </summary>
	private IEnumerator FallfromScreen()
	{
		characterSelect.transform.GetChild(6).GetComponent<Animator>().SetBool("Grow", false);
		yield return new WaitForSeconds(0.3f);
		characterSelect.GetComponent<Animator>().SetInteger("enter", 0);
	}

	private IEnumerator EnterBackDelayed()
	{
		yield return new WaitForSeconds(0.25f);
		storeBanner.transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow", true);
	}

	/// <summary>
	/// Checks for a CircleCollider2D first; a box collider is disabled only when the object has no
	/// circle collider.
	/// </summary>
	private void DisableColliders()
	{
		for (int i = 0; i < disableColliders.Length; i++)
		{
			if (disableColliders[i].GetComponent<CircleCollider2D>() != null)
			{
				disableColliders[i].GetComponent<CircleCollider2D>().enabled = false;
			}
			else if (disableColliders[i].GetComponent<BoxCollider2D>() != null)
			{
				disableColliders[i].GetComponent<BoxCollider2D>().enabled = false;
			}
		}
	}
}

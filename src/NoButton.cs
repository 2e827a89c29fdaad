/*
 * Close button for its parent panel: a press shrinks it and starts the parent's shrink animation,
 * and release plays a sound, fades gradStore and picks a cleanup by active scene build index. In
 * scene 1 a coroutine waits for the close animation, gives back input to whichever view lies under
 * the panel and hides the product pieces. In scene 3 another coroutine does the same for the
 * multiplayer characters, buttons and input fields. Both deactivate the parent as their final
 * step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NoButton : MonoBehaviour {

	public GameObject storeBlackSquare;
    private Vector3 originalSize;
    public GameObject product;

    [Header("Main Menu Components")]
    public GameObject levelSelect;
    public GameObject loreComponents;
    public GameObject backButtonLevel;
    public GameObject backButtonCharacter;
    public GameObject gradStore;
    public GameObject coinBar;

    [Header("Multiplayer Components")]
    public GameObject charactersMultiplayer;
    public GameObject backButton;
    public GameObject shareButton;
    public GameObject readyButton;
    public InputField nameText;
    public InputField codeNumber;

    void Start() {
		originalSize = transform.localScale;
	}

    /// <summary>
    /// Only children that carry a BoxCollider2D are touched; the rest are skipped by the null
    /// check.
    /// </summary>
    void EnableLevelChildButtons()
    {
        levelSelect.GetComponent<Animator>().enabled = true;
        for (int i = 0; i < levelSelect.transform.childCount; i++)
        {
            if (levelSelect.transform.GetChild(i).GetComponent<BoxCollider2D>() != null)
            {
                levelSelect.transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
            }
        }
        backButtonLevel.GetComponent<CircleCollider2D>().enabled = true;
        storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", false);
    }

    void EnableLoreComponents()
    {
        // Hides the first six children of the parent's fourth child, then re-enables the lore
        // view's buttons at indices 8 to 10 and its back button.
        for (int i = 0; i < 6; i++)
        {
            transform.parent.GetChild(3).GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
        // Buttons
        loreComponents.transform.GetChild(0).GetChild(8).GetComponent<BoxCollider2D>().enabled = true;
        loreComponents.transform.GetChild(0).GetChild(9).GetComponent<BoxCollider2D>().enabled = true;
        loreComponents.transform.GetChild(0).GetChild(10).GetComponent<BoxCollider2D>().enabled = true;

        loreComponents.transform.GetChild(1).GetComponent<CircleCollider2D>().enabled = true; // back button
    }

    IEnumerator WaitForAnimation()
    {
        loreComponents.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.25f);

        // Only a view still active under the panel gets its input back; both checks can pass.
        if (loreComponents.activeSelf)
        {
            EnableLoreComponents();
        }

        if (levelSelect.activeSelf)
        {
            EnableLevelChildButtons();
        }

        for (int i = 0; i < 6; i++)
        {
            product.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
        }

        product.transform.GetChild(7).gameObject.SetActive(false);
        gradStore.SetActive(false);

        coinBar.GetComponent<BoxCollider2D>().enabled = true;

        // Deactivating the parent comes last: once this object goes inactive Unity stops its
        // coroutines, so any step placed after it would never run.
        transform.parent.gameObject.SetActive(false);
    }
    
    IEnumerator DeactivateMultiplayer()
    {
        transform.parent.GetComponent<Animator>().SetBool("Grow", false);

        // Content is hidden at once, before the 0.25 s wait lets the shrink play.
        for(int i = 0; i < transform.parent.GetChild(3).GetChild(0).childCount; i++)
        {
            transform.parent.GetChild(3).GetChild(0).GetChild(i).gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.25f);
        for (int i = 0; i < charactersMultiplayer.transform.childCount; i++)
        {
            // Every child of charactersMultiplayer needs a BoxCollider2D here, since there is no
            // null check as in EnableLevelChildButtons.
            charactersMultiplayer.transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
        }
        backButton.GetComponent<BoxCollider2D>().enabled = true;
        shareButton.GetComponent<BoxCollider2D>().enabled = true;
        readyButton.GetComponent<BoxCollider2D>().enabled = true;
        nameText.interactable = true;
        codeNumber.interactable = true;

        transform.parent.gameObject.SetActive(false);
    }

    void OnMouseDown() 
	{
		transform.localScale = transform.localScale * 0.9f;
        transform.parent.GetComponent<Animator>().SetBool("Grow", false);
    }

	void OnMouseUp() 
	{
		transform.localScale = originalSize;
        gradStore.GetComponent<Animator>().SetBool("Fade In", false);

        GetComponent<AudioFromAnim>().PlayOnTouch(1.0f);

        Scene currentScene = SceneManager.GetActiveScene();
        // Build index 1 uses the menu cleanup and 3 the multiplayer one; in any other scene
        // release only resets scale, fades and plays the sound.
        if (currentScene.buildIndex == 1)
        {
            StartCoroutine(WaitForAnimation());
        }

        else if (SceneManager.GetActiveScene().buildIndex == 3)
        {
            StartCoroutine(DeactivateMultiplayer());
        }
    }
}

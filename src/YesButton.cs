/*
 * Confirms a store purchase. On release it closes the store dialog, charges coins and saves an
 * unlock flag for the character or level chosen by the integer id. A 0.25 second coroutine then
 * restores input on the select screens and hides the product panel and this button's parent. While
 * enabled, it also listens to EncryptedPlayerPrefs.OnItemPurchased and hides fixed children of
 * buttonToUnlock for item ids containing "char" or "level". Most objects are reached by child
 * index, so the scene hierarchy must keep that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

public class YesButton : MonoBehaviour {

    /// <summary>
    /// Scale captured in Start. OnMouseUp restores it after the 0.9 press shrink, so repeated
    /// presses do not compound.
    /// </summary>
    private Vector3 originalSize;

    /// <summary>
    /// Panel whose first child's first six children, and its own eighth child, are hidden when
    /// WaitForAnimation finishes.
    /// </summary>
    public GameObject product;

    public GameObject storeAssets;
    /// <summary>
    /// Number of the character or level bought on release. It picks the price case and forms the
    /// saved key, so 4 gives "char4" or "level4".
    /// </summary>
    public int id;

    public GameObject storeBlackSquare;

    public GameObject levelSelect;

    public GameObject characterSelect;

    public GameObject loreComponents;

    /// <summary>
    /// Button whose fixed children are hidden by OnItemPurchased; the character and level branches
    /// hide different index sets.
    /// </summary>
    public GameObject buttonToUnlock;

    public GameObject gradStore;

    public GameObject coinBar;

	// Use this for initialization
	void Start () {

        originalSize = transform.localScale;
        // Replaces any Inspector value with the first object carrying this tag. OnItemPurchased
        // needs it non-null to set the IAPManager flag.
        storeAssets = GameObject.FindGameObjectWithTag("Store Window Assets");
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is attached only while enabled and
        // is not added twice across enable cycles.
        EncryptedPlayerPrefs.OnItemPurchased += OnItemPurchased;
    }

    /// <summary>
    /// Handler for purchases reported by EncryptedPlayerPrefs. The string id parameter hides the
    /// int id field. Matching is by substring, so an id containing both "char" and "level" takes
    /// the character branch. Ids containing neither only set the IAPManager bought flag.
    /// </summary>
    void OnItemPurchased(string id)
    {
        storeAssets.GetComponent<IAPManager>().bought = true;
        if (id.Contains("char"))
        {

            buttonToUnlock.transform.GetChild(3).gameObject.SetActive(false);
            buttonToUnlock.transform.GetChild(5).gameObject.SetActive(false);
            buttonToUnlock.transform.GetChild(6).gameObject.SetActive(false);
            buttonToUnlock.transform.GetChild(7).gameObject.SetActive(false);

            // Turns the character select animator back on, removes the deepest object on the lore
            // panel's first-child chain, and enables the CircleCollider2D on the select screen's
            // seventh child.
            characterSelect.GetComponent<Animator>().enabled = true;

            Destroy(loreComponents.transform.GetChild(0).GetChild(0).GetChild(0).gameObject);

            characterSelect.transform.GetChild(6).GetComponent<CircleCollider2D>().enabled = true;
        }
        else if (id.Contains("level"))
        {
            buttonToUnlock.transform.GetChild(2).gameObject.SetActive(false);
            buttonToUnlock.transform.GetChild(4).gameObject.SetActive(false);
            buttonToUnlock.transform.GetChild(5).gameObject.SetActive(false);
            buttonToUnlock.transform.GetChild(6).gameObject.SetActive(false);
        }
    }

    void OnMouseDown()
    {
        // Scales relative to the current size, so OnMouseUp must assign originalSize back rather
        // than divide by 0.9.
        transform.localScale *= .9f;
    }

    /// <summary>
    /// Starts the delayed cleanup first, then runs the rest in the same frame: closes the dialog
    /// animators, and charges for whichever select screen is active (both purchases run if both are
    /// active). After that it moves the camera, plays sound 1, re-enables the coin bar collider and
    /// hides the lore panel. The coroutine's activeSelf checks run 0.25 seconds later, after all
    /// these changes.
    /// </summary>
    void OnMouseUp()
    {
        transform.localScale = originalSize;
        StartCoroutine(WaitForAnimation());
        transform.parent.GetComponent<Animator>().SetBool("Grow", false);

        storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", false);

        if (characterSelect.activeSelf)
        {
            PurchaseCharacter(id);
        }

        if (levelSelect.activeSelf)
        {
            PurchaseLevel(id);
        }
        GetComponent<CameraMove>().MoveCamera();
        

        GetComponent<AudioFromAnim>().PlayOnTouch(1);

        gradStore.GetComponent<Animator>().SetBool("Fade In", false);

        coinBar.GetComponent<BoxCollider2D>().enabled = true;

        loreComponents.gameObject.SetActive(false);
    }

    IEnumerator WaitForAnimation()
    {
        // WaitForSeconds uses scaled time, so this wait does not advance while Time.timeScale is
        // zero.
        yield return new WaitForSeconds(.25f);
        if (loreComponents.activeSelf)
        {
            EnableLoreComponents();
        }

        if(levelSelect.activeSelf)
        {
            EnableLevelChildButtons();
        }

        for(int i = 0; i < 6; ++ i)
        {
            product.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
        product.transform.GetChild(7).gameObject.SetActive(false);
        gradStore.SetActive(false);
        // Done last because deactivating the parent also deactivates this object, which stops its
        // coroutines.
        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Charges the character's coin price and marks it owned. The achievement is unlocked only
    /// while its progress is below 100, so a repeat purchase does not report it again. Example:
    /// idChar 4 with 1000 coins stored leaves 650 and saves "char4" = 1. An id outside 2 to 7
    /// matches no case: no coins change and no achievement is touched, but the flag is still
    /// written.
    /// </summary>
    void PurchaseCharacter(int idChar)
    {
        
        switch(idChar)
        {
            case 2:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("Character_2") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("Character_2");

                        Debug.Log("Dar a miso");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 100);
                    break;
                }
            case 3:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("Character_3") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("Character_3");
                        Debug.Log("Dar a wapo");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 200);
                    break;
                }

            case 4:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("Character_4") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("Character_4");
                        Debug.Log("Dar a oji");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 350);
                    break;
                }
            case 5:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("Character_5") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("Character_5");
                        Debug.Log("Dar a maru");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 500);
                    break;
                }
            case 6:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("Character_6") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("Character_6");
                        Debug.Log("Dar a ota");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 750);
                    break;
                }
            case 7:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("Character_7") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("Character_7");
                        Debug.Log("Dar a glenn");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 1000);
                    break;
                }
        }

        EncryptedPlayerPrefs.SetInt("char" + idChar.ToString(), 1);
    }

    /// <summary>
    /// Follows the PurchaseCharacter pattern for worlds 2 to 6. Prices are 100, 200, 350, 500 and
    /// 700, and keys run from "level2" to "level6". Example: id 6 with 700 coins leaves 0. Other
    /// ids skip the charge but still save their flag.
    /// </summary>
    void PurchaseLevel(int id)
    {
      
        switch (id)
        {
            case 2:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("World_02") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("World_02");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 100);
                    break;
                }
            case 3:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("World_03") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("World_03");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 200);
                    break;
                }

            case 4:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("World_04") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("World_04");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 350);
                    break;
                }
            case 5:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("World_05") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("World_05");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 500);
                    break;
                }
            case 6:
                {
                    if (UM_GameServiceManager.Instance.GetAchievementProgress("World_06") < 100)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("World_06");
                    }
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 700);
                    break;
                }
        }

        EncryptedPlayerPrefs.SetInt("level" + id.ToString(), 1);

    }
    /// <summary>
    /// Restores input on the level select. It restarts the animator and enables every direct
    /// child's BoxCollider2D, skipping children without one through the null check. It then enables
    /// the CircleCollider2D on the first child, which must have one, or this throws.
    /// </summary>
    void EnableLevelChildButtons()
    {
        levelSelect.GetComponent<Animator>().enabled = true;

        for (int i = 0; i < levelSelect.transform.childCount; ++i)
        {
            if (levelSelect.transform.GetChild(i).GetComponent<BoxCollider2D>() != null)
            {
                levelSelect.transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
            }
        }

        levelSelect.transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;

    }

    /// <summary>
    /// Hides the first six children under a fixed path of this button's parent. It re-enables the
    /// BoxCollider2D on children 8, 9 and 10 of the lore panel's first child, then hides the lore
    /// panel's second child. All indices are zero-based.
    /// </summary>
    void EnableLoreComponents()
    {
        for (int i = 0; i < 6; ++i)
        {
            transform.parent.GetChild(3).GetChild(0).GetChild(i).gameObject.SetActive(false);
        }

        loreComponents.transform.GetChild(0).GetChild(8).GetComponent<BoxCollider2D>().enabled = true;

        loreComponents.transform.GetChild(0).GetChild(9).GetComponent<BoxCollider2D>().enabled = true;

        loreComponents.transform.GetChild(0).GetChild(10).GetComponent<BoxCollider2D>().enabled = true;

        loreComponents.transform.GetChild(1).gameObject.SetActive(false);
    }

    void OnDisable()
    {
        EncryptedPlayerPrefs.OnItemPurchased -= OnItemPurchased;
    }

    void OnDestroy()
    {

        // Removing a handler that is not attached has no effect, so unsubscribing here after
        // OnDisable has already run does nothing extra.
        EncryptedPlayerPrefs.OnItemPurchased -= OnItemPurchased;
    }
}

/*
 * Makes a game-over banner button. A press shrinks it to 90%. A release restores its size, plays a
 * touch sound, and runs an action chosen by the stored GamePlayed count. Then, after 0.05 real
 * seconds, it closes the banner animations and re-enables the first three game-over colliders. The
 * actions buy a promo pack, hero pack, ad removal or character, open a store page, or set up a
 * trial of the selected character; counts not listed do nothing. While enabled it also listens for
 * purchases: any purchase marks IAPManager as bought, and the promo pack also clears the coin
 * bar's Enter2 flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using SA.Common.Pattern;

public class YesFinalBanner : MonoBehaviour {
    Vector3 originalSize;

    public GameObject gameOverComponents;
    public GameObject blackSquare;
    public GameObject storeAssets;
    public Animator fadeFinalBanner;
    public Animator coinBar;

    public int charSelected;
    public bool promo;

    //Event Subscription/Unsubscription
    void OnEnable()
    {
        // Removed again in both OnDisable and OnDestroy.
        EncryptedPlayerPrefs.OnItemPurchased += OnItemPurchased;
    }

    // Use this for initialization
    void Start () {
        originalSize = transform.localScale;
        // Replaces any inspector value with the tagged store assets object.
        storeAssets = GameObject.FindGameObjectWithTag("Store Window Assets");
    }
    void OnItemPurchased(string id)
    {

        // Set for any purchased id, not only the one this banner started.
        storeAssets.GetComponent<IAPManager>().bought = true;

        if (id == ("promo_pack_id"))
        {
            coinBar.SetBool("Enter2", false); //Regresa la barra de monedas a su estado anterior
        }
    }
    IEnumerator ActivateComponents()
    {
        transform.parent.GetComponent<Animator>().SetBool("Grow", false);
        fadeFinalBanner.SetBool("Fade In", false);

        // Real-time wait, so the delay passes even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.05f);

        // gameOverComponents needs at least three children, each with a CircleCollider2D.
        for (int i = 0; i < 3; i++)
        {
            gameOverComponents.transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
        }
    }
    void PlayedTime()
    {
        // Counts 2, 8 and 24 start a trial of the selected character, and 3, 9, 25 and 36 buy that
        // character. Count 1 buys the promo pack, 12 and 40 buy it or open the store page
        // depending on promo, and 4 opens the store page. Counts 16 and 28 buy the hero pack, and
        // 20 and 32 remove ads.
        switch (PlayerPrefs.GetInt("GamePlayed"))
        {
            case 1:
                IAPManager.Instance.BuyConsumable("promo_pack_id");
                break;
            case 2:
                Singleton<CharacterSingleton>.Instance.character.selected = charSelected;
                // Marks the game as started through a character trial, set before the fade begins.
                PlayerPrefs.SetInt("YesTry", 1);
                blackSquare.GetComponent<GoToMenuOrGame>().inGame = true;
                blackSquare.GetComponent<Animator>().SetBool("Fade", true);
                break;
            case 3: // Compra
                // Example: charSelected 3 requests the product id "char3_id".
                IAPManager.Instance.BuyNonConsumable("char" + charSelected + "_id");
                break;
            case 4:
                Application.OpenURL("market://details?id=com.example.kabusan");
                break;
            case 8:
                Singleton<CharacterSingleton>.Instance.character.selected = charSelected;
                PlayerPrefs.SetInt("YesTry", 1);
                blackSquare.GetComponent<GoToMenuOrGame>().inGame = true;
                blackSquare.GetComponent<Animator>().SetBool("Fade", true);
                break;
            case 9: // Compra
                IAPManager.Instance.BuyNonConsumable("char" + charSelected + "_id");
                break;
            case 12:
                if (promo)
                {
                    IAPManager.Instance.BuyConsumable("promo_pack_id");
                }
                else
                {
                    Application.OpenURL("market://details?id=com.example.kabusan");
                }
                break;
            case 16: // 3x Hero Consumable
                IAPManager.Instance.BuyConsumable("herox3_pack_id");
                break;
            case 20:
                IAPManager.Instance.BuyNonConsumable("nomoreads_id");
                break;
            case 24:
                Singleton<CharacterSingleton>.Instance.character.selected = charSelected;
                PlayerPrefs.SetInt("YesTry", 1);
                blackSquare.GetComponent<GoToMenuOrGame>().inGame = true;
                blackSquare.GetComponent<Animator>().SetBool("Fade", true);
                break;
            case 25: // Compra
                IAPManager.Instance.BuyNonConsumable("char" + charSelected + "_id");
                break;
            case 28: // 3x Hero Consumable
                IAPManager.Instance.BuyConsumable("herox3_pack_id");
                break;
            case 32:
                IAPManager.Instance.BuyNonConsumable("nomoreads_id");
                break;
            case 36: // Compra
                IAPManager.Instance.BuyNonConsumable("char" + charSelected + "_id");
                break;
            case 40:
                if (promo)
                {
                    IAPManager.Instance.BuyConsumable("promo_pack_id");
                }
                else
                {
                    Application.OpenURL("market://details?id=com.example.kabusan");
                }
                break;
        }
    }
    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
    }
    void OnMouseUp()
    {
        transform.localScale = originalSize;
        GetComponent<AudioFromAnim>().PlayOnTouch(1);

        // The chosen action runs before the banner starts closing.
        PlayedTime();
        StartCoroutine(ActivateComponents());
    }

    // Unsubscription
    void OnDisable()
    {
        EncryptedPlayerPrefs.OnItemPurchased -= OnItemPurchased;
    }
    void OnDestroy()
    {
        EncryptedPlayerPrefs.OnItemPurchased -= OnItemPurchased;
    }
}

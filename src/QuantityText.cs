/*
 * Shows the coin balance on a text mesh, capped at 9999. The value is written when the object is
 * enabled and rewritten on each currency-balance event until it is disabled. For example, 12000
 * displays as "9999" and 250 as "250".
 */
using UnityEngine;

public class QuantityText : MonoBehaviour
{

    void OnEnable()
    {
        if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") <= 9999)
        {
            GetComponent<EasyFontTextMesh>().Text = EncryptedPlayerPrefs.GetInt("coin_currency_ID").ToString(); 
        }
        else
        {
            GetComponent<EasyFontTextMesh>().Text = "9999";
        }
        
        // The handler is attached on enable and removed in both OnDisable and OnDestroy, so a
        // disabled object gets no updates.
        EncryptedPlayerPrefs.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
    } 

    /// <summary>
    /// The id argument is ignored and the coin balance is read again, so any currency change
    /// refreshes the display.
    /// </summary>
    void OnCurrencyBalanceChanged (string  id)
    {
        if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") <= 9999)
        {
            GetComponent<EasyFontTextMesh>().Text = EncryptedPlayerPrefs.GetInt("coin_currency_ID").ToString();
        }
        else
        {
            GetComponent<EasyFontTextMesh>().Text = "9999";
        }
    }  

    void OnDisable()
    {
        EncryptedPlayerPrefs.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
    }

    void OnDestroy()
    {
        EncryptedPlayerPrefs.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
    }
}

using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs for coins, ownership and counters, kept in encrypted form: each key is stored under
/// a hash of it and each value AES-encrypted. Setting the coin balance raises
/// OnCurrencyBalanceChanged; setting any other key raises OnItemPurchased with that key ("char3",
/// "level2", "NoMoreAds", a pack's id), so the screens can follow what was bought.
/// </summary>
public static class EncryptedPlayerPrefs
{
    public static event Action<string> OnCurrencyBalanceChanged = delegate { };
    public static event Action<string> OnItemPurchased = delegate { };

    private const string CurrencyKey = "coin_currency_ID";
    private const string PrivateKey = "EncryptedPlayerPrefs.v1";
    private static Aes aes;

    public static void Init()
    {
        if (aes == null)
        {
            aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(PrivateKey));
        }
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(Hash(key));
    }

    /// <summary>A missing key reads as 0.</summary>
    public static int GetInt(string key)
    {
        string value = PlayerPrefs.GetString(Hash(key), null);
        if (value == null)
        {
            return 0;
        }
        Init();
        byte[] stored = Convert.FromBase64String(value);
        byte[] plain = aes.DecryptCbc(stored.AsSpan(16), stored.AsSpan(0, 16));
        return int.Parse(Encoding.UTF8.GetString(plain));
    }

    public static void SetInt(string key, int value)
    {
        Init();
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value.ToString()), iv);
        byte[] stored = new byte[iv.Length + cipher.Length];
        iv.CopyTo(stored, 0);
        cipher.CopyTo(stored, iv.Length);
        PlayerPrefs.SetString(Hash(key), Convert.ToBase64String(stored));

        if (key == CurrencyKey)
        {
            OnCurrencyBalanceChanged(key);
        }
        else
        {
            OnItemPurchased(key);
        }
    }

    private static string Hash(string key)
    {
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(PrivateKey + key)));
    }
}

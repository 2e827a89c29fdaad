/*
 * Picks a random background from level 1 and the levels stored as purchased, then decodes its
 * image bytes into a texture and shows it as this object's sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BackgroundByteReader : MonoBehaviour
{

    [Header("Text Asset")]
    public TextAsset[] textures;
    Texture2D background;
    List<int> levelsPurchased = new List<int>();
    void Awake()
    {
        // Checks levels 1 to 6, and level 1 is always added, so the list is never empty and
        // Random.Range has a valid range.
        for (int a = 1; a < 7; a++)
        {
            if (a == 1)
            {
                levelsPurchased.Add(1);
            
            }
            else if (EncryptedPlayerPrefs.HasKey("level" + a))
            {
                
                levelsPurchased.Add(a);
            }
        }
        // Create a texture. Texture size does not matter, since 
        // LoadImage will replace it with the incoming image size.
        background = new Texture2D(576, 1024, TextureFormat.RGBA32, false);
        // Level numbers start at 1, so level a uses textures[a - 1]. For example, with levels 1
        // and 3 bought, the int Range(0, 2) picks index 0 or 1, which gives textures[0] or
        // textures[2].
        background.LoadImage(textures[levelsPurchased[UnityEngine.Random.Range(0, levelsPurchased.Count)] - 1].bytes);
        background.wrapMode = TextureWrapMode.Clamp;
        background.filterMode = FilterMode.Bilinear;

        // The pivot is at the centre, and 250 texture pixels make one world unit.
        GetComponent<SpriteRenderer>().sprite = Sprite.Create(background, new Rect(0, 0, background.width, background.height), new Vector2(0.5f, 0.5f), 250);

    }

}

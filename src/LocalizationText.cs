/*
 * Builds the text table on the first GetText call and answers every later call from that cached
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key, read once from the key=value lines of Resources/LocalizationText.txt.
/// </summary>
public static class LocalizationText
{
    private static Dictionary<string, string> texts;

    public static string GetText(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("LocalizationText").text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                // A positive index skips lines without '=' or starting with it, so no key is
                // empty; a repeated key keeps its last value.
                if (separator > 0)
                {
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }
        // An unknown key throws KeyNotFoundException.
        return texts[key];
    }
}

// Stand-in for the EasyFontTextMesh text asset: the text and its top colour are kept, nothing is
// drawn, and wordWidth is a plain measure of the text (a fixed width per character).
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public const float CharacterWidth = 0.25f;

    public string Text = "";
    public Color FontColorTop = Color.white;

    public float wordWidth => (Text ?? "").Length * CharacterWidth;
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu's black fade. Once the fade covers the screen its animation event loads the game
/// (build index 2), or the multiplayer scene (3) after GotoMultiplayer has set multiplayer.
/// </summary>
public class GoToGame : MonoBehaviour
{
    public bool multiplayer;

    void LoadGame()
    {
        SceneManager.LoadScene(multiplayer ? 3 : 2);
    }
}

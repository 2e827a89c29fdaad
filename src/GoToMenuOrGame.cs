using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's black square. Once the fade covers the screen its animation event loads the game
/// again (build index 2) when inGame is set, else the main menu (1).
/// </summary>
public class GoToMenuOrGame : MonoBehaviour
{
    public bool inGame;

    void LoadMenuOrGame()
    {
        SceneManager.LoadScene(inGame ? 2 : 1);
    }
}

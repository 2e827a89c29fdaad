using System.Collections;
using SA.Common.Pattern;
using UnityEngine;

/// <summary>
/// The player, under which the selected character plays. Its power-up follows the character:
/// characters 1 and 2 slow time to 0.7 and 0.6, character 3 draws the beans in play to the player.
/// </summary>
public class Player : MonoBehaviour
{
    GameLogic gameLogic;

    void Awake()
    {
        gameLogic = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameLogic>();
    }

    public void ActivatePowerUps()
    {
        switch (Singleton<CharacterSingleton>.Instance.character.selected)
        {
            case 1:
                gameLogic.powerUpKabu = true;
                Time.timeScale = 0.7f;
                break;
            case 2:
                gameLogic.powerUpKabu = true;
                Time.timeScale = 0.6f;
                break;
            case 3:
                SetWapoPower(true);
                break;
        }
    }

    public IEnumerator ResumeTimeScale()
    {
        Time.timeScale = 1f;
        gameLogic.powerUpKabu = false;
        SetWapoPower(false);
        yield break;
    }

    void SetWapoPower(bool active)
    {
        gameLogic.wapoPower = active;
        foreach (Bean bean in gameLogic.GetComponentsInChildren<Bean>())
        {
            bean.wapoPower = active;
        }
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// State of a round, on the object tagged "GameController". The beans, coins and thistles that
/// fall under it count themselves here, and the lives are kept here: a round starts with
/// startLiveNumber, which is also the most a player can hold.
/// </summary>
public class GameLogic : MonoBehaviour
{
    public GameObject player;

    public bool gameStarted;
    public bool tutorial;
    public bool powerUp;
    public bool powerUpKabu;
    public bool wapoPower;
    public bool invulnerabilty;

    public int attempts;
    public int startLiveNumber = 3;
    public int lives;

    public int currentBeansOnScreen;
    public int currentCoinsOnScreen;
    public int currentCardosOnScreen;

    void Awake()
    {
        // HowToPlay stores 0 to ask for the tutorial round.
        tutorial = PlayerPrefs.GetInt("Tutorial", 1) == 0;
        SetLiveNumber();
    }

    public void SetLiveNumber()
    {
        lives = startLiveNumber;
    }

    public void IncreaseLifeByOne()
    {
        if (lives < startLiveNumber)
        {
            lives++;
        }
    }

    public void SubstractLifeByOne()
    {
        if (!invulnerabilty)
        {
            lives--;
        }
    }

    public IEnumerator InvulnerableTime(float seconds)
    {
        invulnerabilty = true;
        yield return new WaitForSeconds(seconds);
        invulnerabilty = false;
    }
}

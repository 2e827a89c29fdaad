/*
 * Counts down 3-2-1 on a text mesh and then resumes play. Awake caches GameLogic from the object
 * tagged GameController and deactivates this object, so the countdown runs each time ResumeButton
 * activates it. ResumeGame waits three seconds of real time, showing "2" and then "1" and hiding
 * the advertisements. It then restores a time scale, hides the glows, starts three seconds of
 * invulnerability, fades the HUD back in and re-enables the pause button. Finally it resets the
 * text to "3" and deactivates itself.
 */
using System.Collections;
using UnityEngine;
using SA.Common.Pattern;

public class ResumeGameCounter : MonoBehaviour
{
    [Header("Resume Counter Components")]
    public GameObject pauseButton;
    public GameObject livesGameObject;
    public GameObject scoreGameObject;

    [Header("Other Game Objects")]
    public GameObject advertisements;
    public GameObject glows;
    public GameObject[] pauseGameObjects;

    GameLogic gameLogic;
    private int attempts;
    void Awake()
    {
        gameLogic = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameLogic>();
        attempts = gameLogic.attempts;
        gameObject.SetActive(false);
        
    }    
    void OnEnable()
    {
        StartCoroutine(ResumeGame());
    }

    IEnumerator ResumeGame()
    {
        // These waits use real time because Time.timeScale is 0 while the game is paused.
        yield return new WaitForSecondsRealtime(1f);
        GetComponent<EasyFontTextMesh>().Text = "2";
        yield return new WaitForSecondsRealtime(1f);
        GetComponent<EasyFontTextMesh>().Text = "1";
        advertisements.gameObject.SetActive(false);
        // Children 1–4 of advertisements are hidden one by one; child 0 is left as it is.
        for (int i = 1; i < 5; i++)
        {
            advertisements.transform.GetChild(i).gameObject.SetActive(false);
        }
        yield return new WaitForSecondsRealtime(1f);
        // The branches below overwrite this stored scale. Without the power-up the scale becomes
        // 1; with it, character 1 gets 0.7 and character 2 gets 0.6. Any other character keeps the
        // stored value, for example 0.5 stays 0.5, and a result of 0 falls back to 1.
        Time.timeScale = pauseButton.GetComponent<PauseButton>().currentTimeScale;
        glows.SetActive(false);
        if (!gameLogic.powerUpKabu)
        {
            Time.timeScale = 1f;
        }
        else
        {
            if (Singleton<CharacterSingleton>.Instance.character.selected == 1)
            {
                Time.timeScale = 0.7f;
            }
            if (Singleton<CharacterSingleton>.Instance.character.selected == 2)
            {
                Time.timeScale = 0.6f;
            }
        }
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1f;
        }
        attempts = gameLogic.attempts;
        gameLogic.invulnerabilty = true;
        // Stopping the timer by name first keeps only one invulnerability timer running. The name
        // form is used because StopCoroutine by name only stops coroutines that were started by
        // name.
        gameLogic.StopCoroutine("InvulnerableTime");
        gameLogic.StartCoroutine("InvulnerableTime", 3f);
        for (int i = 0; i < livesGameObject.transform.childCount; i++)
        {
            livesGameObject.transform.GetChild(i).GetChild(0).GetComponent<Animator>().SetBool("Fade In", true);
        }
        scoreGameObject.transform.GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", true);
        scoreGameObject.transform.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", true);
        pauseButton.GetComponent<Animator>().SetBool("Fade In", true);
        pauseButton.GetComponent<PauseButton>().paused = false;
        pauseButton.GetComponent<BoxCollider2D>().enabled = true;
        for (int i = 0; i < pauseGameObjects.Length; i++)
        {
            
            if (pauseGameObjects[i].GetComponent<CircleCollider2D>() != null)
            {
                pauseGameObjects[i].GetComponent<CircleCollider2D>().enabled = false;
            }
        }
        // The text is reset to "3" before deactivating, so the next activation counts from 3
        // again.
        GetComponent<EasyFontTextMesh>().Text = "3";
        gameObject.SetActive(false);

    }


}

/*
 * Pauses the game from a click release or from Escape. Both paths run the same sequence: remember
 * the current time scale, note whether the game ran at half speed, set Time.timeScale to 0, fade
 * out the pause button, lives, score and round text, and fade in the pause-menu children. The
 * button's own BoxCollider2D acts as the "can pause" switch: it is disabled here and re-enabled by
 * ResumeGameCounter, so Escape does nothing while already paused. Update repeats the body of
 * PauseAction inline, so a change to one must be made in both.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    private Vector3 originalSize;
    /// <summary>
    /// Set true when pausing and set back to false by ResumeGameCounter when play resumes.
    /// </summary>
    public bool paused;
    /// <summary>
    /// This is an exact float comparison against 0.5, so a scale of 0.6 or 0.7 leaves it false.
    /// </summary>
    public bool slowMotion;
    public bool enterBanner;

    [Header("GUI Components")]
    public GameObject livesGameObject;
    public GameObject scoreGameObject;
    public GameObject inPauseGameObject;
    public GameObject roundText;
    public GameObject glows;
    /// <summary>
    /// Holds the time scale that was in effect at the moment of pausing. ResumeGameCounter reads it
    /// when play resumes.
    /// </summary>
    public float currentTimeScale;

    private void Start()
    {
        originalSize = transform.localScale;
    }

    private void PauseAction()
    {
        roundText.transform.GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
        roundText.transform.GetChild(2).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        // For example, pausing at 0.7 stores 0.7 and leaves slowMotion false. Pausing while the
        // scale is already 0 stores 1, so resuming never restores a frozen game.
        if (Time.timeScale != 0)
        {
            currentTimeScale = Time.timeScale;
        }
        else
        {
            currentTimeScale = 1f;
        }
        transform.localScale = originalSize;
        // Disabling the collider also blocks the Escape path in Update until resume turns it back
        // on.
        GetComponent<BoxCollider2D>().enabled = false;
        if (Time.timeScale == 0.5f)
        {
            slowMotion = true;
        }
        else
        {
            slowMotion = false;
        }
        // With timeScale at 0, scaled waits stop, so the resume code relies on real-time waits.
        Time.timeScale = 0;
        paused = true;
        gameObject.GetComponent<Animator>().SetBool("Fade In", false);
        for (int i = 0; i < livesGameObject.transform.childCount; i++)
        {
            livesGameObject.transform.GetChild(i).GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);
        }
        scoreGameObject.transform.GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
        scoreGameObject.transform.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
        for (int i = 0; i < inPauseGameObject.transform.childCount; i++)
        {
            // Children that lack an Animator or a circle collider are skipped instead of raising
            // an error.
            if (inPauseGameObject.transform.GetChild(i).GetComponent<Animator>() != null)
            {
                inPauseGameObject.transform.GetChild(i).GetComponent<Animator>().SetBool("Fade In", true);
            }
            if (inPauseGameObject.transform.GetChild(i).GetComponent<CircleCollider2D>() != null)
            {
                inPauseGameObject.transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
            }
        }
        glows.SetActive(true);
        for (int i = 0; i < glows.transform.childCount; i++)
        {
            glows.transform.GetChild(i).GetComponent<Animator>().SetBool("Fade In", true);
        }
        // Child 4 of the grandparent is faded in here and faded out again by ResumeButton.
        transform.parent.parent.GetChild(4).GetComponent<Animator>().SetBool("Fade In", true);
        inPauseGameObject.transform.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", true);
        // Children 5 and 6 are activated before child 6's first child is told to grow.
        // ResumeButton checks that Grow flag to decide whether Escape should resume.
        inPauseGameObject.transform.GetChild(6).gameObject.SetActive(true);
        inPauseGameObject.transform.GetChild(5).gameObject.SetActive(true);
        inPauseGameObject.transform.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

    }
    void Update()
    {
        // Escape only pauses while the collider is enabled, which is the not-yet-paused state.
        if (GetComponent<BoxCollider2D>().enabled && Input.GetKeyUp(KeyCode.Escape))
        {
            roundText.transform.GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
            roundText.transform.GetChild(2).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
            if (Time.timeScale != 0)
            {
                currentTimeScale = Time.timeScale;
            }
            else
            {
                currentTimeScale = 1f;
            }
            transform.localScale = originalSize;
            GetComponent<BoxCollider2D>().enabled = false;
            if (Time.timeScale == 0.5f)
            {
                slowMotion = true;
            }
            else
            {
                slowMotion = false;
            }
            Time.timeScale = 0;
            paused = true;
            gameObject.GetComponent<Animator>().SetBool("Fade In", false);
            for (int i = 0; i < livesGameObject.transform.childCount; i++)
            {
                livesGameObject.transform.GetChild(i).GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);
            }
            scoreGameObject.transform.GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
            scoreGameObject.transform.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
            for (int i = 0; i < inPauseGameObject.transform.childCount; i++)
            {
                if (inPauseGameObject.transform.GetChild(i).GetComponent<Animator>() != null)
                {
                    inPauseGameObject.transform.GetChild(i).GetComponent<Animator>().SetBool("Fade In", true);
                }
                if (inPauseGameObject.transform.GetChild(i).GetComponent<CircleCollider2D>() != null)
                {
                    inPauseGameObject.transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
                }
            }
            glows.SetActive(true);
            for (int i = 0; i < glows.transform.childCount; i++)
            {
                glows.transform.GetChild(i).GetComponent<Animator>().SetBool("Fade In", true);
            }
            transform.parent.parent.GetChild(4).GetComponent<Animator>().SetBool("Fade In", true);
            inPauseGameObject.transform.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", true);
            inPauseGameObject.transform.GetChild(6).gameObject.SetActive(true);
            inPauseGameObject.transform.GetChild(5).gameObject.SetActive(true);
            inPauseGameObject.transform.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
        }
    }
    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
    }

    void OnMouseUp()
    {
        transform.localScale = originalSize;
        PauseAction();
    }
}

/*
 * Works on an object whose children are sprite and particle pairs and whose parent carries Player.
 * It moves a child between a back sorting order (sprite 9, particles 8) and a front one (16, 15),
 * always keeping the particles one step below the sprite. It can also freeze time while
 * remembering the previous scale. It resumes time only when the pause button is not paused, then
 * has the player activate its power-ups.
 */
using UnityEngine;

public class BeanReposition : MonoBehaviour {

    float currentTimeScale;
    GameObject pause;
    GameLogic gameLogic;

    void Awake()
    {
        pause = GameObject.Find("Pause Button");
        gameLogic = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameLogic>();
    }
    void LayerRepositionToBack(int bean){
        transform.GetChild(bean).GetComponent<SpriteRenderer>().sortingOrder = 9;
        transform.GetChild(bean).GetComponent<ParticleSystemRenderer>().sortingOrder = 8;
    }

    void LayerRepositionToFront(int bean){
        transform.GetChild(bean).GetComponent<SpriteRenderer>().sortingOrder = 16;
        transform.GetChild(bean).GetComponent<ParticleSystemRenderer>().sortingOrder = 15;
    }

    void StopTime () {
        // Saved so ResumeTime restores the scale in use before the freeze, for example 0.5 rather
        // than 1.
        currentTimeScale = Time.timeScale;
        Time.timeScale = 0;
    }
    void ResumeTime () {
        // While paused, time stays at 0 and the power-ups are not activated.
        if (!pause.GetComponent<PauseButton>().paused)
        {
            Time.timeScale = currentTimeScale;
            transform.parent.GetComponent<Player>().ActivatePowerUps();
        }
    }
    void ResumeEndPowerUp () {
        if(!gameLogic.powerUp){
            // The coroutine runs on this component, so it stops if this object is deactivated.
            StartCoroutine(gameLogic.player.GetComponent<Player>().ResumeTimeScale());
        }
    }
}

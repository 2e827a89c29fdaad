/*
 * Plays music on the camera's AudioSources and shakes the camera's parent around z -10 while
 * showing a randomly flipped mark from the parent's child 1. PlayMusicOnQueue caches the sources,
 * and until it runs Update does nothing. After that, Update hands playback back and forth between
 * source 0 and source 1 each time the playing one passes 66.875 s. CameraVibrate shakes for a set
 * number of steps, and CameraVibratePowerUp shakes until cycleEnd is set. Both finish in
 * StopCameraVibrate.
 */
using UnityEngine;
using System.Collections;
using System;
public class CameraAudioFromAnimator : MonoBehaviour
{
    [Header("CameraSound Components")]
    public AudioClip music;

    private AudioSource[] musicSources;
    private bool playing;
    [Header("Camera Move")]
    private Vector3 randomPositionCam;
    
    public bool cycleEnd = false;

    void PlayMusicOnQueue()
    {
        musicSources = GetComponents<AudioSource>();
        musicSources[0].clip = music;
        musicSources[0].Play();

        this.GetComponent<Animator>().enabled = false;
        if (SystemInfo.deviceModel.Contains("iPad"))
        {
            // On iPad models the camera sits lower.
            transform.localPosition =  new Vector3(0, -0.76f, -10);
        }
    }
    public void MoveCamera()
    {
        transform.parent.GetChild(1).gameObject.SetActive(true);
        transform.parent.GetChild(2).gameObject.SetActive(true);

        // Thirty steps of at most 0.3 units, each waiting at least 0.01 s of real time.
        StartCoroutine(CameraVibrate(30, 0.3f));
    }

    private void StopCameraVibrate()
    {
       
            // Puts the parent back at rest and hides child 1, while child 2 stays active.
            transform.parent.localPosition = new Vector3(0, 0, -10);
            transform.parent.GetChild(1).gameObject.SetActive(false);
        
    }
    public IEnumerator CameraVibratePowerUp(float time, float range)
    {
        while (!cycleEnd)
        {
            randomPositionCam = new Vector3(UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range), -10);
            // The whole vector is scaled by Time.timeScale, so z is -10 only at a scale of 1. For
            // example, at 0.5 it is -5, and at 0 the shake stops.
            transform.parent.localPosition = (randomPositionCam * Time.timeScale);
            yield return new WaitForSecondsRealtime(0.01f);
        }
        StopCameraVibrate();
    }
    public IEnumerator CameraVibrate(int moves, float range)
    {
        transform.parent.GetChild(1).gameObject.SetActive(true);

        for (int a = 0; a < moves; a++)
        {
            randomPositionCam = new Vector3(UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range), -10);
            transform.parent.localPosition = (randomPositionCam * Time.timeScale);
            yield return new WaitForSecondsRealtime(0.01f);
            // Int Range(0, 2) excludes 2, so each axis flips with a chance of one half.
            int actionMarksY = UnityEngine.Random.Range(0, 2);
            int actionMarksX = UnityEngine.Random.Range(0, 2);
            if (actionMarksY == 1)
            {
                transform.parent.GetChild(1).GetComponent<SpriteRenderer>().flipY = true;
            }
            else
            {
                transform.parent.GetChild(1).GetComponent<SpriteRenderer>().flipY = false;
            }
            if (actionMarksX == 1)
            {
                transform.parent.GetChild(1).GetComponent<SpriteRenderer>().flipX = true;
            }
            else
            {
                transform.parent.GetChild(1).GetComponent<SpriteRenderer>().flipX = false;
            }
        }
        StopCameraVibrate();
    }


    void Update()
    {
        if (musicSources != null)
        {
            // The playing flag lets each handover happen only once. Source 1 starts when source 0
            // reaches 66.875 s, and source 0 restarts from its start when source 1 reaches the
            // same time.
            if (musicSources[0].isPlaying && musicSources[0].clip == music && musicSources[0].time >= 66.875f && !playing)
            {
                musicSources[1].Play();
                playing = true;
            }
            else if (musicSources[1].isPlaying && musicSources[1].time >= 66.875f && playing)
            {

                playing = false;
                musicSources[0].Play();
            }
        }


    }
}

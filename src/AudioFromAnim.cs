/*
 * Plays one-shot sound effects through the second AudioSource on mainCamera, which OnEnable
 * caches.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public partial class AudioFromAnim : MonoBehaviour
{
    public GameObject mainCamera;
    public AudioClip sound, touchSound, soundAnimStart;
    AudioSource sfxSource;
    [Range(0,1)]
    public float volume;
    // Use this for initialization
    void OnEnable ()
    {
        // Index 1 needs at least two AudioSource components on mainCamera, and the first one is
        // not used here.
        sfxSource = mainCamera.GetComponents<AudioSource>()[1];
    }
	
	public void PlayAudio ()
    {
        if (sound != null && mainCamera != null)
        {
            sfxSource.PlayOneShot(sound, volume);
        }
    }
	public void PlayOnTouch (float volumeAudio)
	{
            // Takes its volume from the caller instead of the volume field.
            sfxSource.PlayOneShot(touchSound, volumeAudio);
	}
    void PlayAudioText()
    {
        sfxSource.PlayOneShot(soundAnimStart, volume);
    }

    void NextMask()
    {
    }
    void DisableMask()
    {
    }

}

/*
 * Loads the saved sound settings into an audio mixer snapshot at startup, and shakes the main
 * camera on request. MoveCamera starts a short coroutine that jitters the camera and then puts it
 * back at (0,0,-10). When isLogo is set, MoveCamera also stops this object's animator, moves it to
 * layer 9 and tints its sprite white.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

public class CameraMove : MonoBehaviour {

	Vector3 randomPositionCam;
	public Camera mainCamera;
	public bool isLogo;
	public AudioMixer audioMixer;
	
	void Start () {
		if (!PlayerPrefs.HasKey("Sfx"))
			PlayerPrefs.SetInt("Sfx",1);
		if (!PlayerPrefs.HasKey("Music"))
			PlayerPrefs.SetInt("Music",1);
		if (audioMixer != null){
			// Any pair of values other than the three checked falls through to "BothOn". For
			// example, Sfx 0 with Music 1 selects "SfxOff".
			if (PlayerPrefs.GetInt("Sfx") == 0 && PlayerPrefs.GetInt("Music") == 0)
				audioMixer.FindSnapshot("BothOff").TransitionTo(1.0f);
			else if (PlayerPrefs.GetInt("Sfx") == 0 && PlayerPrefs.GetInt("Music") == 1)
				audioMixer.FindSnapshot("SfxOff").TransitionTo(1.0f);
			else if (PlayerPrefs.GetInt("Sfx") == 1 && PlayerPrefs.GetInt("Music") == 0)
				audioMixer.FindSnapshot("MusicOff").TransitionTo(1.0f);
			else
				audioMixer.FindSnapshot("BothOn").TransitionTo(1.0f);
		}
	}
	
	public void MoveCamera () {
		StartCoroutine(CameraVibrate());	
		if (isLogo){
			GetComponent<Animator>().enabled = false;
			gameObject.layer = 9;
			GetComponent<SpriteRenderer>().color = Color.white;
		}
	}

	void StopCameraVibrate () {
		mainCamera.transform.localPosition = new Vector3(0,0,-10);
	}

	IEnumerator CameraVibrate () {
		int moves = 15;
		for (int i=0;i < moves;i++){
			randomPositionCam = new Vector3(Random.Range(-0.2f,0.2f),Random.Range(-0.2f,0.2f),-10);
			// The whole offset, z included, is scaled by Time.timeScale, so at a time scale of 0.5
			// the camera sits at z -5 during the shake. StopCameraVibrate restores z to -10 after
			// the 15 steps.
			mainCamera.transform.localPosition = randomPositionCam * Time.timeScale;
			yield return new WaitForSeconds(0.01f);
		}
		StopCameraVibrate();
	}
}

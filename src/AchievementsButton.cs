using UnityEngine;
using System.Collections;
using SA.Common.Pattern;
using SA.Common.Models;

public class AchievementsButton : MonoBehaviour {

	Vector3 originalSize;
	public GameObject kabusan;

	void Start () {
		originalSize = transform.localScale;
	}

	/// <summary>
	/// Gives the sign-in started by Connect a fixed second, then, once it has connected, sets the
	/// Connect flag and opens the achievements UI.
	/// </summary>
	IEnumerator Achievements () {
		yield return new WaitForSeconds(1.0f);
		if (!GooglePlayConnection.Instance.IsConnected)
			yield break;
		PlayerPrefs.SetInt("Connect",1);
		GooglePlayManager.Instance.ShowAchievementsUI();
	}
	
	void OnMouseDown () {
		transform.localScale = transform.localScale * 0.9f;
		GetComponent<Animator>().enabled = false;
	}

	void OnMouseUp () {
		GetComponent<AudioFromAnim>().PlayOnTouch(1);
		transform.localScale = originalSize;
		GetComponent<Animator>().enabled = true;
		// With no network, only an Android error dialog is shown.
		if (Application.internetReachability != NetworkReachability.NotReachable)
			if (GooglePlayConnection.Instance.IsConnected)
				GooglePlayManager.Instance.ShowAchievementsUI();
			else{
				GooglePlayConnection.Instance.Connect();
				StartCoroutine(Achievements());
			}
		else
			AndroidDialog.Create("Error","You need to be connected to Internet.");
	}
}

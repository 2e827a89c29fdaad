/*
 * Each enable restarts a once-per-second countdown from 20 shown in the text mesh; after showing
 * 0, it disables sibling 0's collider, fades to black and stops.
 */
using UnityEngine;

public class TimeLeft : MonoBehaviour {

	public int count;
	public Animator blackFade;

	void OnEnable () {

		count = 20;

		InvokeRepeating("CountDown", 0f, 1f);
	}

	void CountDown () {

		transform.GetComponent<EasyFontTextMesh>().Text = count.ToString();

		count--;


		// 20 down to 0 is 21 ticks, the last one 20 s after enabling.
		if (count == -1) {

			transform.parent.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
			blackFade.SetBool("Fade", true);
			CancelInvoke();
		}

	}



}

/*
 * Chains mask animations: a mask with start set grows when enabled, NextMask activates and grows
 * the following mask, and DisableMask hides the stain and this mask's parent when disableParent is
 * set.
 */
using UnityEngine;

public class MaskEvent : MonoBehaviour {

	public bool start;
	public GameObject nextMask;
	public bool disableParent;
	public GameObject stain;

	void OnEnable () {
		if (start)
			GetComponent<Animator>().SetBool("Grow",true);
	}

	void NextMask () {
		if (nextMask != null){
			nextMask.transform.parent.gameObject.SetActive(true);
			nextMask.GetComponent<Animator>().SetBool("Grow",true);
		}
	}

	void DisableMask () {
		if (disableParent){
			stain.SetActive(false);
			transform.parent.gameObject.SetActive(false);
		}
	}
}

/*
 * Holds AnimateDead, which deactivates the parent object and, with it, all of its children.
 */
using UnityEngine;

public class BeanChild : MonoBehaviour {
	void AnimateDead(){
		transform.parent.gameObject.SetActive(false);
	}
}

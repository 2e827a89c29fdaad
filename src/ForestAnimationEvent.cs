/*
 * Brings a set of buttons in one at a time and, when it closes, can open the character-select
 * screen. Each ChangeAnimationBool call sets Enter on the next button in array order, and the
 * counter goes back to 0 on every enable. DisableParent deactivates the parent, which also
 * disables this object and so runs OnDisable. If character is set, OnDisable activates
 * characterSelect and sets the animation states of its children 1 to 4.
 */
using UnityEngine;

public class ForestAnimationEvent : MonoBehaviour {

	public GameObject[] buttons;
	public int currentIndex;
	Transform thisTransform;
	public GameObject characterSelect;
	public bool character;

	void Start () {
		// DisableParent uses this cached transform.
		thisTransform = transform;
	}

	void OnEnable () {
		// Resetting here makes a menu shown again start from the first button.
		currentIndex = 0;
	}

	void ChangeAnimationBool(){
		// This may run at most buttons.Length times per enable, because a further call would index
		// past the end of the array.
		buttons[currentIndex].GetComponent<Animator>().SetBool("Enter",true);
		currentIndex ++;
	}

	void DisableParent () {
		thisTransform.parent.gameObject.SetActive(false);
	}

	void OnDisable () {
		// When character is false, disabling this object does nothing else.
		if (character){
			characterSelect.SetActive(true);
			// Children 1 to 3 are snapped into "Stay In" and set to Enter.
			characterSelect.transform.GetChild(1).GetComponent<Animator>().Play("Stay In");
			characterSelect.transform.GetChild(1).GetComponent<Animator>().SetBool("Enter",true);
			characterSelect.transform.GetChild(2).GetComponent<Animator>().Play("Stay In");
			characterSelect.transform.GetChild(2).GetComponent<Animator>().SetBool("Enter",true);
			characterSelect.transform.GetChild(3).GetComponent<Animator>().Play("Stay In");
			characterSelect.transform.GetChild(3).GetComponent<Animator>().SetBool("Enter",true);

			// Grandchild 1 is hidden under seven entries: 1/0, 1/1, 2/0, 2/1, 2/2, 3/0 and 3/1.
			characterSelect.transform.GetChild(1).GetChild(0).GetChild(1).gameObject.SetActive(false);
			characterSelect.transform.GetChild(1).GetChild(1).GetChild(1).gameObject.SetActive(false);
			characterSelect.transform.GetChild(2).GetChild(0).GetChild(1).gameObject.SetActive(false);
			characterSelect.transform.GetChild(2).GetChild(1).GetChild(1).gameObject.SetActive(false);
			characterSelect.transform.GetChild(2).GetChild(2).GetChild(1).gameObject.SetActive(false);
			characterSelect.transform.GetChild(3).GetChild(0).GetChild(1).gameObject.SetActive(false);
			characterSelect.transform.GetChild(3).GetChild(1).GetChild(1).gameObject.SetActive(false);

			// The same seven entries lose their colliders, so they cannot be tapped.
			characterSelect.transform.GetChild(1).GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
			characterSelect.transform.GetChild(1).GetChild(1).GetComponent<BoxCollider2D>().enabled = false;
			characterSelect.transform.GetChild(2).GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
			characterSelect.transform.GetChild(2).GetChild(1).GetComponent<BoxCollider2D>().enabled = false;
			characterSelect.transform.GetChild(2).GetChild(2).GetComponent<BoxCollider2D>().enabled = false;
			characterSelect.transform.GetChild(3).GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
			characterSelect.transform.GetChild(3).GetChild(1).GetComponent<BoxCollider2D>().enabled = false;

			// All seven entries are put into "Stay Out" with Fall set to true.
			characterSelect.transform.GetChild(1).GetChild(0).GetComponent<Animator>().Play("Stay Out");
			characterSelect.transform.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Fall",true);
			characterSelect.transform.GetChild(1).GetChild(1).GetComponent<Animator>().Play("Stay Out");
			characterSelect.transform.GetChild(1).GetChild(1).GetComponent<Animator>().SetBool("Fall",true);

			characterSelect.transform.GetChild(2).GetChild(0).GetComponent<Animator>().Play("Stay Out");
			characterSelect.transform.GetChild(2).GetChild(0).GetComponent<Animator>().SetBool("Fall",true);
			characterSelect.transform.GetChild(2).GetChild(1).GetComponent<Animator>().Play("Stay Out");
			characterSelect.transform.GetChild(2).GetChild(1).GetComponent<Animator>().SetBool("Fall",true);
			characterSelect.transform.GetChild(2).GetChild(2).GetComponent<Animator>().Play("Stay Out");
			characterSelect.transform.GetChild(2).GetChild(2).GetComponent<Animator>().SetBool("Fall",true);

			characterSelect.transform.GetChild(3).GetChild(0).GetComponent<Animator>().Play("Stay Out");
			characterSelect.transform.GetChild(3).GetChild(0).GetComponent<Animator>().SetBool("Fall",true);
			characterSelect.transform.GetChild(3).GetChild(1).GetComponent<Animator>().Play("Stay Out");
			characterSelect.transform.GetChild(3).GetChild(1).GetComponent<Animator>().SetBool("Fall",true);

			// This must come after the line that sets Fall on 1/1, because it overrides that
			// value; 1/1 ends with Fall false while the other six keep true.
			characterSelect.transform.GetChild(1).GetChild(1).GetComponent<Animator>().SetBool("Fall",false);

			// Child 4 grows last, so characterSelect needs at least five children.
			characterSelect.transform.GetChild(4).GetComponent<Animator>().SetBool("Grow",true);
		}
	}
}

/*
 * Trigger that reacts to entering objects by tag: beans are told to lose a life and die, cardos to
 * play their death, and coins and extra lives are deactivated.
 */
using UnityEngine;

public class BottomCollider : MonoBehaviour {
    GameObject gameLogic;

	void Start () {
        gameLogic = GameObject.FindGameObjectWithTag("GameController");
	}
	void OnTriggerEnter2D(Collider2D coll){
		if(coll.gameObject.tag == "Frijol"){
			// SendMessage calls the named method on components of the collider's own GameObject.
			coll.SendMessage("SubstractLifeAndAnimateDead");
		}
		else if(coll.gameObject.tag == "Cardo"){
			coll.SendMessage("SetAnimation");
		}
        else if (coll.gameObject.tag == "Coin")
        {
            coll.gameObject.SetActive(false);
        }
		else if(coll.gameObject.tag == "Extra Life"){
			coll.gameObject.SetActive(false);
		}
	}
}

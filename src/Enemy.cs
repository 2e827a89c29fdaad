/*
 * Runs one falling cardo hazard. OnEnable picks a random idle variant at a random point in its
 * clip, turns on renderers, collider and particle emission, records the start and floor heights,
 * moves the shadow into the shared container, and plays one of two spawn sounds. Update moves it
 * down and grows the shadow. On reaching the floor, SetAnimation stops the character animator,
 * emission and collider and sets the dead animation. Dead hides the sprites, plays the third
 * sound, emits smoke and spark bursts, lowers the cardo count and marks it dead. After that,
 * Update deactivates it once both bursts are empty.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
	
	public bool sequence;
	public int column;
	
	public float originalSpeed;
	public float fallingSpeed;
	public Vector3 limit;
	float startPosition;
	
	bool dead;
	
	/// <summary>
	/// EmissionModule values act as handles, so setting rate on these cached copies changes the
	/// live particle systems.
	/// </summary>
	ParticleSystem.EmissionModule particlesCharacterSpark;
	ParticleSystem.EmissionModule particlesCharacterSmoke;
	
	ParticleSystem particlesDeadSpark;
	ParticleSystem particlesDeadSmoke;
	
	Vector3 startScaleShadow;
	GameObject parentShadow;
	public GameObject shadow;
	GameLogic gameLogic;

	//SOUND
	[Header("Sounds")]
	GameObject mainCam;
	AudioSource[] sounds;
	public AudioClip[] cardoSound;

	void Awake () {
		mainCam = GameObject.FindGameObjectWithTag("MainCamera");
		sounds = mainCam.GetComponents<AudioSource>();

		particlesDeadSmoke = transform.GetChild(0).GetChild(2).GetComponent<ParticleSystem>();
		particlesDeadSpark = transform.GetChild(0).GetChild(3).GetComponent<ParticleSystem>();
		particlesCharacterSpark = transform.GetChild(0).GetComponent<ParticleSystem>().emission;
		particlesCharacterSmoke = transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().emission;

		parentShadow = transform.parent.parent.GetChild(4).gameObject;
		shadow = transform.GetChild(0).GetChild(4).gameObject;
		startScaleShadow = shadow.transform.localScale;
        gameLogic = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameLogic>();
    }
    void OnEnable () {
		transform.GetChild(0).GetComponent<Animator>().enabled = true;

		// An int Random.Range with max 3 gives idle variant 0, 1 or 2.
		transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetInteger("Idle", Random.Range(0, 3));
		int stateHashParent = transform.GetChild(0).GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash;
		// Replays the current state at a random normalized time between 0 and 1, so enemies do not
		// animate in step.
		transform.GetChild(0).GetChild(0).GetComponent<Animator>().Play(stateHashParent,0,Random.Range(0f,1f));

		transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
		transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
		transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;

		// Restores emission that SetAnimation sets to zero.
		particlesCharacterSmoke.rate = 50;
		particlesCharacterSpark.rate = 20;
		transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
		transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
		
		GetComponent<Animator>().SetBool("dead", false);
		startPosition = transform.localPosition.y;
		limit = new Vector3(transform.localPosition.x, -4.474f, 0);
		
		// Shadow
		shadow.transform.localScale = Vector3.zero;
		shadow.transform.parent = parentShadow.transform;
		shadow.transform.localPosition = limit;
		
		dead = false;

		// Picks clip 0 or 1; index 2 is played by Dead, so cardoSound needs at least three clips.
		sounds[4].PlayOneShot(cardoSound[Random.Range(0,2)], 0.8f);
	}
	void OnDisable(){
		shadow.transform.parent = transform.GetChild(0);
		shadow.transform.localPosition = Vector3.zero;
	}
	void Update () {
		if(transform.localPosition.y > limit.y){
			MoveEnemyToBottom();
		}
		else if(!dead){
			SetAnimation();
		}

		// Deactivation waits for dead, which only Dead sets; SetAnimation alone leaves the object
		// active at the floor.
		if(dead && particlesDeadSmoke.particleCount == 0 && particlesDeadSpark.particleCount == 0){
			gameObject.SetActive(false);
		}
	}
	void SetAnimation (){		
		transform.GetChild(0).GetComponent<Animator>().enabled = false;
		// With the animator off, the sprite keeps whatever scale the animation left, so it is
		// reset to 1.
		transform.GetChild(0).localScale = Vector3.one;
		transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;
		GetComponent<Animator>().SetBool("dead", true);

		// Stops new particles, and existing ones play out.
		particlesCharacterSmoke.rate = 0;
		particlesCharacterSpark.rate = 0;
	}
	void MoveEnemyToBottom(){
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, limit, Time.deltaTime * fallingSpeed);
		Vector3 scaleDifference = (1 - Vector3.Distance(transform.localPosition, shadow.transform.localPosition) / (startPosition - limit.y)) * startScaleShadow;
		if(scaleDifference.x >= 0 && scaleDifference.y >=0 && scaleDifference.z >= 0){
			shadow.transform.localScale = scaleDifference;
		}
	}
	void Dead() {
        // This counter only drops here, not when the cardo reaches the floor.
        gameLogic.currentCardosOnScreen--;
        sounds[4].PlayOneShot(cardoSound[2], 0.8f);
		transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
		transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
		dead = true;


		particlesDeadSmoke.Emit(15);
		particlesDeadSpark.Emit(15);
	}
}

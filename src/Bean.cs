/*
 * Runs one falling bean from reset to death. OnEnable resets its sprite, particles, animators and
 * collider, records its start height, and sets a target at a fixed floor height in its own column.
 * It also moves its shadow into a shared container at that target. Update moves the bean toward
 * the target and grows the shadow as it nears. On arrival, or when SubstractLifeAndAnimateDead is
 * called, it dies: it plays a sound, shows the dead look, usually costs a life through GameLogic,
 * and lowers the on-screen bean count. ConvertToCandy and ConvertToBrain change its look and its
 * death rules, and OnDisable undoes them so a reused bean starts clean.
 */
using UnityEngine;

public class Bean : MonoBehaviour {

    GameLogic gameLogic;
    GameObject bottomCollider;
    public GameObject shadow;
    /// <summary>
    /// Shared shadow container, the grandparent's fifth child; the shadow sits here while the bean
    /// falls so it stays on the floor instead of moving with the bean.
    /// </summary>
    GameObject parentShadow;

    public bool sequence;
    public int column;

    public float originalSpeed;
	public float fallingSpeed;
    /// <summary>
    /// Landing point: the bean's x at enable time and a fixed y of -4.474 in parent space; reaching
    /// this y counts as hitting the floor.
    /// </summary>
    public Vector3 limit;
    public bool dead;

    public Sprite deadBean;
    public Sprite aliveBean;
    public Material beanParticles;
    ParticleSystem particles;

    /// <summary>
    /// Full shadow size, reached when the bean touches its shadow; startPosition is the enable
    /// height used to scale the shadow's growth.
    /// </summary>
    Vector3 startScaleShadow;
    float startPosition;

    //SOUND
    [Header("Sounds")]
    GameObject mainCam;
	AudioSource[] sounds;
	public AudioClip beanSound;

    float angularVelocity;

    //POWER UP
    public bool wapoPower;

    //CANDY
    [Header("Candy")]
    public Sprite[] candies;
    public Material candiesMaterial;
    bool convertedToCandy;

    //BRAIN
    [Header("Brain")]
    public Sprite brain;
    bool convertedToBrain;
    /// <summary>
    /// Default particle texture, captured once so OnEnable can restore it after ConvertToBrain
    /// swaps it.
    /// </summary>
    Texture particleSpriteDefault;
    public Texture brainParticleSprite;

    /// <summary>
    /// Relies on fixed child indices: child 0 holds the sprite, collider, animator and particles,
    /// with the shadow as its child 1; the grandparent holds GameLogic and the shadow container.
    /// </summary>
    void Awake () {
        mainCam = GameObject.FindGameObjectWithTag("MainCamera");
        sounds = mainCam.GetComponents<AudioSource>();
        particles = transform.GetChild(0).GetComponent<ParticleSystem>();

        gameLogic = transform.parent.parent.gameObject.GetComponent<GameLogic>();

        parentShadow = transform.parent.parent.GetChild(4).gameObject;
        shadow = transform.GetChild(0).GetChild(1).gameObject;
        startScaleShadow = shadow.transform.localScale;

        // Read from sharedMaterial so the asset's own texture is captured, not a per-renderer
        // copy.
        particleSpriteDefault = transform.GetChild(0).GetComponent<ParticleSystemRenderer>().sharedMaterial.mainTexture;
    }
    void OnEnable () {
        angularVelocity = Random.Range(-10f, 10f);
        transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
		transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = aliveBean;
		transform.GetChild(0).GetChild(0).gameObject.SetActive(true);

        if (!gameLogic.powerUpKabu && !gameLogic.wapoPower && gameLogic.gameStarted)
        {
            transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        }
        particles.GetComponent<ParticleSystemRenderer>().material.SetVector("_HSVAAdjust", Vector4.zero); // Restaurando brillos y saturacion de particulas
        // Undoes the brain texture that ConvertToBrain put on the particle material.
        particles.GetComponent<ParticleSystemRenderer>().material.mainTexture = particleSpriteDefault;

        GetComponent<Animator>().SetBool("dead", false);
        transform.GetChild(0).GetComponent<Animator>().SetBool("dead", false);
        // Example: enabled at local y 5.5 in column x 1.2 gives startPosition 5.5, limit (1.2,
        // -4.474, 0) and a fall height of 9.974.
        startPosition = transform.localPosition.y;
        limit = new Vector3(transform.localPosition.x, -4.474f, 0);

        // Shadow
        shadow.transform.localScale = Vector3.zero;
        shadow.transform.parent = parentShadow.transform;
        shadow.transform.localPosition = limit;
        shadow.transform.localRotation = Quaternion.Euler(0f,0f,0f);

        // Restores the collider that SubstractLifeAndAnimateDead turns off.
        transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
        dead = false;
    }
    /// <summary>
    /// Clears the candy and brain looks, power-up flag and shadow parenting, so the next OnEnable
    /// starts from the plain bean.
    /// </summary>
    void OnDisable () {
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = aliveBean;
        transform.GetChild(0).GetComponent<ParticleSystemRenderer>().material = beanParticles;
        ParticleSystem.TextureSheetAnimationModule textureModule = transform.GetChild(0).GetComponent<ParticleSystem>().textureSheetAnimation;
        textureModule.enabled = false;

        shadow.transform.parent = transform.GetChild(0);
        shadow.transform.localPosition = Vector3.zero;

        transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;

        wapoPower = false;
        convertedToCandy = false;
        convertedToBrain = false;
        transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
    }
    void Update () {
        // && binds tighter than ||, so this reads (above floor and alive) or wapoPower; with
        // wapoPower the bean keeps moving and Update never kills it.
        if(transform.localPosition.y > limit.y && !dead || wapoPower){
            MoveBeanToBottom();
        }
		else if(!dead){
			SubstractLifeAndAnimateDead();
		}
    }
    void MoveBeanToBottom()
    {
        if (!wapoPower)
        {
            // MoveTowards steps at most deltaTime * fallingSpeed per frame and never passes limit.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, limit, Time.deltaTime * fallingSpeed);
            // Scale factor is 1 minus distance over fall height. Example: fall height 9.974 and
            // the bean 4.987 above its shadow gives 0.5, half size.
            Vector3 scaleDifference = (1 - Vector3.Distance(transform.localPosition, shadow.transform.localPosition) / (startPosition - limit.y)) * startScaleShadow;
            // A negative factor means the bean is farther than the fall height from its shadow;
            // the shadow then keeps its last scale.
            if (scaleDifference.x >= 0 && scaleDifference.y >= 0 && scaleDifference.z >= 0)
            {
                shadow.transform.localScale = scaleDifference;
            }
        }
        else
        {
            // Retargets each frame to the player's column at floor height, and moves bean and
            // shadow at double speed so both converge under the player.
            limit = new Vector3(gameLogic.player.transform.parent.localPosition.x, limit.y, 0);

            transform.localPosition = Vector3.MoveTowards(transform.localPosition, limit, Time.deltaTime * fallingSpeed * 2);
            shadow.transform.localPosition = Vector3.MoveTowards(shadow.transform.localPosition, new Vector3(gameLogic.player.transform.parent.localPosition.x, shadow.transform.localPosition.y, shadow.transform.localPosition.z), Time.deltaTime * fallingSpeed * 2);

            Vector3 scaleDifference = (1 - Vector3.Distance(transform.localPosition, shadow.transform.localPosition) / (startPosition - limit.y)) * startScaleShadow;
            if (scaleDifference.x >= 0 && scaleDifference.y >= 0 && scaleDifference.z >= 0)
            {
                shadow.transform.localScale = scaleDifference;
            }
        }
    }
	/// <summary>
	/// Hides the sprite entirely when it is candy or a brain. A candy costs no life, while a brain
	/// still does in normal play.
	/// </summary>
	public void SubstractLifeAndAnimateDead (){
		sounds[2].volume = 1.0f;
		sounds[2].pitch = 1.0f;
        sounds[2].PlayOneShot(beanSound, 1.0f);

        if (convertedToCandy || convertedToBrain)
        {
            transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        }
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = deadBean;
        // Turning the collider off stops further trigger contacts with the dead bean.
        transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;

        GetComponent<Animator>().SetBool("dead", true);
        transform.GetChild(0).GetComponent<Animator>().SetBool("dead", true);

        if(!gameLogic.tutorial && !convertedToCandy){
            gameLogic.SubstractLifeByOne();
        }
        transform.GetChild(0).GetComponent<ParticleSystem>().Emit(5);

        transform.GetChild(0).localRotation = Quaternion.Euler(0f, 0f, 0f);
        gameLogic.currentBeansOnScreen--;
		dead = true;
	}
    public void ConvertToCandy()
    {
        // An int Random.Range with max 6 yields 0 to 5, so candies needs at least six sprites.
        var candiesRandom = Random.Range(0, 6);
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = candies[candiesRandom];
        transform.GetChild(0).GetComponent<ParticleSystemRenderer>().material = candiesMaterial;
        ParticleSystem.TextureSheetAnimationModule textureModule = transform.GetChild(0).GetComponent<ParticleSystem>().textureSheetAnimation;
        // Texture-sheet animation stays on until OnDisable turns it off.
        textureModule.enabled = true;

        convertedToCandy = true;
    }
    public void ConvertToBrain()
    {
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = brain;
        transform.GetChild(0).GetComponent<ParticleSystemRenderer>().material.mainTexture = brainParticleSprite;

        convertedToBrain = true;
    }
    void Dead()
    {

    }
}

/*
 * Runs one falling coin. On enable it subscribes to currency-balance events, records its start
 * height and floor target, and moves its shadow into the shared container. Update moves it down
 * and grows the shadow. On reaching the floor it lowers the coin count and plays its death
 * effects, and once the burst particles are gone it deactivates itself. OnDisable then returns the
 * shadow and unsubscribes. SetExtraCoin adds one to the stored currency and shows or restarts the
 * coin bar animation, and the balance handler writes the new balance into the bar's text.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

    public bool sequence;
    public int column;

    public float fallingSpeed;
    public Vector3 limit;
    float startPosition;

    [Header("Coin Bar Game Object")]
    public GameObject coinBar;
    bool dead;

    ParticleSystem particles;
    ParticleSystem particlesDeadSmoke;

    Vector3 startScaleShadow;
    GameObject parentShadow;
    public GameObject shadow;
    GameLogic gameLogic;
    public AudioSource[] sounds;
    public AudioClip coinSound;

    void Awake () {
        sounds = Camera.main.GetComponents<AudioSource>();
        coinBar = GameObject.FindGameObjectWithTag("Coin Bar");

        particles = transform.GetChild(0).GetComponent<ParticleSystem>();
        particlesDeadSmoke = transform.GetChild(0).GetChild(2).GetComponent<ParticleSystem>();

        parentShadow = transform.parent.parent.GetChild(4).gameObject;
        shadow = transform.GetChild(0).GetChild(3).gameObject;
        startScaleShadow = shadow.transform.localScale;

        gameLogic = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameLogic>();

        EncryptedPlayerPrefs.Init();
    }
    void OnEnable () {
        // Paired with the removals in OnDisable and OnDestroy, so only active coins react to
        // balance changes.
        EncryptedPlayerPrefs.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;

        transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
        startPosition = transform.localPosition.y;
        limit = new Vector3(transform.localPosition.x, -4.474f, 0);

        // Shadow
        shadow.transform.localScale = Vector3.zero;
        shadow.transform.parent = parentShadow.transform;
        shadow.transform.localPosition = limit;
        dead = false;
    }
    void OnCurrencyBalanceChanged(string id)
    {
        // Balances above 999 leave the last shown number in place; at 1000 the bar still reads
        // 999.
        if(EncryptedPlayerPrefs.GetInt("coin_currency_ID") <= 999)
        {
            coinBar.transform.GetChild(2).GetComponent<EasyFontTextMesh>().Text = EncryptedPlayerPrefs.GetInt("coin_currency_ID").ToString();
        }
    }
    void Update () {
        if(transform.localPosition.y > limit.y){
            MoveCoinToBottom();
        }
        else if(!dead){
            // Counted once per coin, because SetAnimation sets dead.
            gameLogic.currentCoinsOnScreen--;
            SetAnimation();
        }

        // Waits for the burst from SetAnimation to finish, so hiding the coin does not cut its
        // particles short.
        if(dead && particles.particleCount == 0)
        {
            gameObject.SetActive(false);
        }
    }
    void SetAnimation () {
        // Plays on the camera's fifth audio source, at volume 0.8.
        sounds[4].PlayOneShot(coinSound, 0.8f);

        particles.Emit(5);
        particlesDeadSmoke.Emit(15);

        transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;
        GetComponent<Animator>().SetBool("dead", true);
        dead = true;
    }
    void MoveCoinToBottom()
    {
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, limit, Time.deltaTime * fallingSpeed);
        // Same shadow formula as the falling movement: 1 minus distance over fall height, times
        // the full shadow scale.
        Vector3 scaleDifference = (1 - Vector3.Distance(transform.localPosition, shadow.transform.localPosition) / (startPosition - limit.y)) * startScaleShadow;
        if (scaleDifference.x >= 0 && scaleDifference.y >= 0 && scaleDifference.z >= 0)
        {
            shadow.transform.localScale = scaleDifference;
        }
    }
    public void SetExtraCoin()
    {
        // Reads and writes the encrypted store, which raises the balance event handled above.
        EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") + 1);

        // The first coin shows the bar; later coins replay its current state from the start, so
        // the bar reacts to each coin.
        if (!coinBar.GetComponent<Animator>().GetBool("Enter"))
        {
            coinBar.GetComponent<Animator>().SetBool("Enter", true);
        }
        else
        {
            int stateHash = coinBar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash;
            coinBar.GetComponent<Animator>().Play(stateHash, 0, 0.0f);
        }
    }
    void OnDisable () {
        EncryptedPlayerPrefs.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;

        shadow.transform.parent = transform.GetChild(0);
        shadow.transform.localPosition = Vector3.zero;
    }
    void OnDestroy()
    {
        EncryptedPlayerPrefs.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
    }
}

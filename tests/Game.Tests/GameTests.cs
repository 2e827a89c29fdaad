/*
 * Drives the play scene's scripts from the outside. Each test stages its own objects with Stage
 * and the builder methods and wires the scripts' public fields, then calls Open. It then advances
 * time with Host.Run and Host.Step, gives input with Tap, Escape and Host.Fire, and asserts on
 * script fields, animator states, one-shot sounds and tappable colliders. The builders
 * (BuildRound, BuildPause, BuildContinue, BuildFinalBanner, BuildShare) fill the instance fields
 * that the assertions read afterwards, and a few animator references reach the scripts only after
 * Open. Fields never carry over between tests, since xUnit creates a new instance of the class for
 * each one.
 */
using System.IO;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Play (build index 2).</summary>
public class GameTests : SceneTest
{
    /// <summary>
    /// Filled by BuildRound, except that BuildFinalBanner sets coinBar to a coin bar of its own
    /// without building a round.
    /// </summary>
    GameObject logic, player, coinBar;
    /// <summary>
    /// Three separately named sprites, so that Assert.Same can tell which one a bean's
    /// SpriteRenderer shows after landing, resetting or converting.
    /// </summary>
    readonly Sprite alive = new Sprite { name = "Alive" }, deadSprite = new Sprite { name = "Dead" }, brain = new Sprite { name = "Brain" };
    /// <summary>
    /// Expected as the clip of the single one-shot on Sound(2), both when a bean lands and when the
    /// Buda banner takes fallen particles.
    /// </summary>
    readonly AudioClip beanSound = new AudioClip { name = "Bean" };

    public GameTests() : base(2) { }

    GameLogic Logic => logic.Get<GameLogic>();

    /// <summary>The round: beans under child 0, coins under 1, thistles under 2, shadows under 4,
    /// and the player, whose parent moves sideways.</summary>
    void BuildRound()
    {
        logic = Stage("Game Logic");
        logic.tag = "GameController";
        logic.Add<GameLogic>();
        // The bean test expects a new bean's shadow to hang under this child's transform before
        // any frame runs.
        logic.At(4);
        GameObject row = Stage("Player Row");
        // The row sits 2 units left, so the player's world position, summed from local positions,
        // has x -2; the third character's test expects drawn beans to end at that x.
        row.transform.localPosition = new Vector3(-2, 0, 0);
        player = row.At(0);
        player.Add<Player>();
        logic.Get<GameLogic>().player = player;
        coinBar = Stage("Coin Bar");
        coinBar.tag = "Coin Bar";
        // Child 2 of the coin bar carries the text the coin test reads back as the coin total.
        coinBar.At(2).Add<EasyFontTextMesh>();
    }

    /// <summary>
    /// Each bean gets a sprite child with renderer, collider, particles and BeanChild, and its Bean
    /// fields are set to the distinct sprites, clip and materials that the assertions compare.
    /// </summary>
    Bean AddBean(int slot)
    {
        GameObject bean = logic.At(0, slot);
        bean.tag = "Frijol";
        // Starting at y 5 with fallingSpeed 5, the first test expects y within 0.1 of 0 after one
        // second: 5 − 5 × 1 = 0.
        bean.transform.localPosition = new Vector3(1, 5, 0);
        GameObject sprite = bean.At(0);
        sprite.Add<SpriteRenderer>();
        sprite.Add<CircleCollider2D>();
        sprite.Add<ParticleSystem>().startLifetime = 0.5f;
        sprite.Add<ParticleSystemRenderer>().sharedMaterial = new Material { mainTexture = new Texture { name = "Bean particle" } };
        sprite.At(1);
        sprite.Add<BeanChild>();
        Bean script = bean.Add<Bean>();
        script.fallingSpeed = 5;
        script.aliveBean = alive;
        script.deadBean = deadSprite;
        script.beanSound = beanSound;
        script.beanParticles = new Material();
        script.candies = Enumerable.Range(0, 6).Select(i => new Sprite { name = "Candy" }).ToArray();
        script.candiesMaterial = new Material { name = "Candies" };
        script.brain = brain;
        script.brainParticleSprite = new Texture { name = "Brain particle" };
        return script;
    }

    [Fact]
    public void ABeanFallsWithAGrowingShadowAndItsLandingCostsOneLife()
    {
        BuildRound();
        Bean bean = AddBean(0);
        Open();
        // Set by hand to 1, so that the decrement made on landing shows as 0.
        Logic.currentBeansOnScreen = 1;
        GameObject shadow = bean.shadow;
        // Before any frame the shadow hangs under logic's child 4; the end of the test checks that
        // AnimateDead moves it under the bean's sprite.
        Assert.Same(logic.At(4).transform, shadow.transform.parent);
        Host.Run(1f);
        Assert.InRange(bean.transform.localPosition.y, -0.1f, 0.1f);
        Assert.InRange(shadow.transform.localScale.x, 0.4f, 0.6f);
        Host.Run(1f);
        // A second more lands the bean: it stops at -4.474 instead of going on to -5, lives drop
        // from 3 to 2, and the on-screen count returns to 0.
        Assert.Equal(-4.474f, bean.transform.localPosition.y, 3);
        Assert.Equal(2, Logic.lives);
        Assert.Equal(0, Logic.currentBeansOnScreen);
        Assert.Equal(beanSound, Sound(2).oneShots.Single().clip);
        Assert.Same(deadSprite, bean.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.False(bean.gameObject.At(0).Tappable());
        Assert.True(bean.gameObject.Is("dead") && bean.gameObject.Is("dead", 0));
        Assert.Equal(5, bean.gameObject.At(0).Get<ParticleSystem>().particleCount);
        // Another second on the ground takes no second life for the same bean.
        Host.Run(1f);
        Assert.Equal(2, Logic.lives);

        // Fired on the sprite, AnimateDead ends the death: the bean is hidden, its alive sprite
        // restored and its shadow reparented to the sprite.
        Host.Fire(bean.gameObject.At(0), "AnimateDead");
        Assert.False(bean.gameObject.activeSelf);
        Assert.Same(alive, bean.gameObject.At(0).Get<SpriteRenderer>().sprite);
        Assert.Same(bean.gameObject.At(0).transform, shadow.transform.parent);
    }

    /// <summary>
    /// Each row gives the lives left once the bean has landed: only the brain row loses one, from 3
    /// to 2, and only the unconverted rows keep the sprite renderer on.
    /// </summary>
    [Theory]
    [InlineData(true, null, false, 3)]
    [InlineData(false, "ConvertToCandy", false, 3)]
    [InlineData(false, "ConvertToBrain", false, 2)]
    [InlineData(false, null, true, 3)]
    public void NoLifeIsLostInTheTutorialForACandyOrWhileInvulnerable(bool tutorial, string convert, bool invulnerable, int lives)
    {
        // 0 while the tutorial is on and 1 once it is done, set before the scene opens.
        PlayerPrefs.SetInt("Tutorial", tutorial ? 0 : 1);
        BuildRound();
        Bean bean = AddBean(0);
        Open();
        Logic.invulnerabilty = invulnerable;
        if (convert != null)
            Host.Fire(bean.gameObject, convert);
        if (convert == "ConvertToCandy")
            Assert.Equal("Candies", bean.gameObject.At(0).Get<ParticleSystemRenderer>().sharedMaterial.name);
        if (convert == "ConvertToBrain")
            Assert.Same(brain, bean.gameObject.At(0).Get<SpriteRenderer>().sprite);
        // 2.5 seconds is past the two that the first test needs to land a bean from y 5.
        Host.Run(2.5f);
        Assert.Equal(lives, Logic.lives);
        Assert.Equal(convert == null, bean.gameObject.At(0).Get<SpriteRenderer>().enabled);
    }

    [Fact]
    public void TheBottomSendsEachTagItsMessage()
    {
        BuildRound();
        Bean bean = AddBean(0);
        // Colliders go on the objects themselves, because each object's Collider2D is passed as
        // the OnTriggerEnter2D argument below.
        bean.gameObject.Add<CircleCollider2D>();
        GameObject thistle = AddThistle();
        thistle.Add<CircleCollider2D>();
        GameObject coin = Stage("Coin");
        coin.tag = "Coin";
        GameObject life = Stage("Life");
        life.tag = "Extra Life";
        foreach (GameObject go in new[] { coin, life })
            go.Add<CircleCollider2D>();
        GameObject bottom = Stage("Bottom");
        bottom.Add<BottomCollider>();
        Open();
        Host.Step();
        foreach (GameObject go in new[] { bean.gameObject, thistle, coin, life })
            Host.Fire(bottom, "OnTriggerEnter2D", go.Get<Collider2D>());
        // Four objects reach the bottom, yet only the bean costs a life: 3 becomes 2.
        Assert.Equal(2, Logic.lives);
        Assert.True(thistle.Is("dead"));
        Assert.False(coin.activeSelf || life.activeSelf);
    }

    GameObject AddCoin()
    {
        GameObject coin = logic.At(1, 0);
        // From y 5 with fallingSpeed 10 the coin is down after about half a second, inside the
        // test's first second.
        coin.transform.localPosition = new Vector3(0, 5, 0);
        coin.At(0).Add<ParticleSystem>().startLifetime = 0.5f;
        coin.At(0).Add<CircleCollider2D>();
        // The burst the coin test counts at 15 particles.
        coin.At(0, 2).Add<ParticleSystem>();
        coin.At(0, 3);
        Coin script = coin.Add<Coin>();
        script.fallingSpeed = 10;
        script.coinSound = new AudioClip { name = "Coin" };
        return coin;
    }

    [Fact]
    public void ACoinFallsBurstsAndHidesWhenItsParticlesEnd_ACaughtCoinAddsToTheBar()
    {
        // 998 coins before the round, so one caught coin makes 999 and the bar's text can be
        // checked against it.
        Coins = 998;
        BuildRound();
        GameObject coin = AddCoin();
        Open();
        Host.Run(1f);
        Assert.True(coin.Is("dead"));
        // Counted down from 0 to -1, because this test, unlike the bean and thistle tests, does
        // not set the on-screen count first.
        Assert.Equal(-1, Logic.currentCoinsOnScreen);
        Assert.Equal(0.8f, Sound(4).oneShots.Single().volume);
        Assert.Equal(15, coin.At(0, 2).Get<ParticleSystem>().particleCount);
        Assert.False(coin.At(0).Tappable());
        // The coin is still shown 0.3 s later and hidden by 0.6 s, around the 0.5 s particle
        // lifetime set in AddCoin.
        Host.Run(0.3f);
        Assert.True(coin.activeSelf);
        Host.Run(0.3f);
        Assert.False(coin.activeSelf);
        Assert.Equal(-1, Logic.currentCoinsOnScreen);

        // Reactivated by hand, since the coin was hidden above, before a caught coin is simulated.
        coin.SetActive(true);
        coin.Get<Coin>().SetExtraCoin();
        Assert.Equal(999, Coins);
        Assert.True(coinBar.Is("Enter"));
        Assert.Equal("999", coinBar.At(2).Text());
        // Enter is put 70% through on layer 0; a second catch must restart it at 0 while the text
        // stays 999.
        coinBar.Anim().Play(Animator.StringToHash("Enter"), 0, 0.7f);
        coin.Get<Coin>().SetExtraCoin();
        Assert.Equal(0f, coinBar.Anim().GetCurrentAnimatorStateInfo(0).normalizedTime);
        Assert.Equal("999", coinBar.At(2).Text());
    }

    GameObject AddThistle()
    {
        GameObject thistle = logic.At(2, 0);
        thistle.tag = "Cardo";
        // From y 1 with fallingSpeed 10 the thistle is down within about 0.1 s, well inside the
        // 0.7 s the test runs.
        thistle.transform.localPosition = new Vector3(0, 1, 0);
        thistle.At(0).Add<SpriteRenderer>();
        thistle.At(0).Add<CircleCollider2D>();
        thistle.At(0).Add<ParticleSystem>();
        thistle.At(0, 0).Add<SpriteRenderer>();
        thistle.At(0, 1).Add<ParticleSystem>();
        // These 0.5 s particles match the timing the test expects: the thistle is still shown 0.4
        // s after Dead and hidden by 0.6 s.
        thistle.At(0, 2).Add<ParticleSystem>().startLifetime = 0.5f;
        thistle.At(0, 3).Add<ParticleSystem>().startLifetime = 0.5f;
        thistle.At(0, 4);
        Enemy enemy = thistle.Add<Enemy>();
        enemy.fallingSpeed = 10;
        // Three clips: the landing sound is expected to be Cardo 0 or Cardo 1, and the death sound
        // Cardo 2.
        enemy.cardoSound = Enumerable.Range(0, 3).Select(i => new AudioClip { name = "Cardo " + i }).ToArray();
        return thistle;
    }

    [Fact]
    public void AThistleLandsAndItsDeathCountsItOffBurstsAndHidesIt()
    {
        BuildRound();
        GameObject thistle = AddThistle();
        Open();
        // Set to 1 by hand, so that the decrement made by the Dead event shows as 0.
        Logic.currentCardosOnScreen = 1;
        Assert.Contains(Sound(4).oneShots.Single().clip.name, new[] { "Cardo 0", "Cardo 1" });
        Host.Run(0.7f);
        Assert.True(thistle.Is("dead"));
        // Landing alone does not count the thistle off; that waits for the Dead event fired next.
        Assert.False(thistle.At(0).Tappable() || thistle.At(0).Get<Animator>().enabled);
        Assert.Equal(0f, thistle.At(0).Get<ParticleSystem>().emission.rate);
        Assert.Equal(1, Logic.currentCardosOnScreen);
        Host.Fire(thistle, "Dead");
        Assert.Equal(0, Logic.currentCardosOnScreen);
        Assert.Equal("Cardo 2", Sound(4).oneShots.Last().clip.name);
        Assert.False(thistle.At(0).Get<SpriteRenderer>().enabled);
        Host.Run(0.4f);
        Assert.True(thistle.activeSelf);
        Host.Run(0.2f);
        Assert.False(thistle.activeSelf);
    }

    /// <summary>
    /// The player's first child gets BeanReposition plus the renderers whose sorting orders are
    /// read. The pause button is staged so the third character's test can pause between StopTime
    /// and ResumeTime.
    /// </summary>
    GameObject AddPowerEvents()
    {
        GameObject character = player.At(0);
        character.At(0).Add<SpriteRenderer>();
        character.At(0).Add<ParticleSystemRenderer>();
        character.Add<BeanReposition>();
        GameObject pause = Stage("Pause Button");
        pause.Add<BoxCollider2D>();
        pause.Add<PauseButton>();
        return character;
    }

    /// <summary>
    /// Character 1 resumes into a 0.7 time scale and character 2 into 0.6.
    /// </summary>
    [Theory]
    [InlineData(1, 0.7f)]
    [InlineData(2, 0.6f)]
    public void ThePowerUpEventsStopTimeThenSlowItForTheFirstCharacters(int character, float slow)
    {
        Singleton<CharacterSingleton>.Instance.character.selected = character;
        BuildRound();
        GameObject events = AddPowerEvents();
        Open();
        Host.Fire(events, "StopTime");
        Assert.Equal(0f, Time.timeScale);
        Host.Fire(events, "ResumeTime");
        Assert.Equal(slow, Time.timeScale);
        Assert.True(Logic.powerUpKabu);
        // Twenty seconds pass without the slow scale ending; only ResumeEndPowerUp restores 1 and
        // clears powerUpKabu.
        Host.Run(20f);
        Assert.Equal(slow, Time.timeScale);
        Host.Fire(events, "ResumeEndPowerUp");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Logic.powerUpKabu);
        Host.Fire(events, "LayerRepositionToFront", 0);
        Assert.Equal(16, events.At(0).Get<SpriteRenderer>().sortingOrder);
        Assert.Equal(15, events.At(0).Get<ParticleSystemRenderer>().sortingOrder);
        Host.Fire(events, "LayerRepositionToBack", 0);
        Assert.Equal(9, events.At(0).Get<SpriteRenderer>().sortingOrder);
    }

    [Fact]
    public void TheThirdCharactersPowerDrawsTheBeansToThePlayer_PausedTimeStaysStopped()
    {
        Singleton<CharacterSingleton>.Instance.character.selected = 3;
        BuildRound();
        Bean bean = AddBean(0);
        GameObject events = AddPowerEvents();
        Open();
        Host.Fire(events, "StopTime");
        // Paused between StopTime and ResumeTime: that ResumeTime must leave time stopped and not
        // start the power.
        GameObject.Find("Pause Button").Get<PauseButton>().paused = true;
        Host.Fire(events, "ResumeTime");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(bean.wapoPower);
        GameObject.Find("Pause Button").Get<PauseButton>().paused = false;
        Host.Fire(events, "ResumeTime");
        Assert.True(bean.wapoPower && Logic.wapoPower);
        // Three seconds draw the bean to x -2, the player's row, and it costs no life while the
        // power lasts.
        Host.Run(3f);
        Assert.Equal(-2f, bean.transform.localPosition.x, 3);
        Assert.Equal(3, Logic.lives);
        Host.Fire(events, "ResumeEndPowerUp");
        Assert.False(bean.wapoPower || Logic.wapoPower);
        // One frame after the power ends, the same bean costs a life.
        Host.Step();
        Assert.Equal(2, Logic.lives);
    }

    /// <summary>
    /// Set by BuildPause; glows is also set by BuildContinue.
    /// </summary>
    GameObject gui, hud, inPause, counter, glows, ads;

    /// <summary>The pause button, the pause menu with its resume button, and the resume counter.</summary>
    void BuildPause()
    {
        BuildRound();
        gui = Stage("GUI");
        gui.At(4);
        inPause = gui.At(0);
        hud = gui.At(1, 0);
        // Eight menu children. Child 0 becomes the resume button and child 3 goes into its
        // pauseGameObjects; children 5 and 6 start inactive, and the pause is expected to show
        // them.
        for (int i = 0; i < 8; i++)
            inPause.At(i);
        inPause.At(6, 0);
        inPause.At(5).SetActive(false);
        inPause.At(6).SetActive(false);
        GameObject lives = Stage("Lives");
        for (int i = 0; i < 3; i++)
            lives.At(i, 0);
        GameObject score = Stage("Score");
        score.At(1, 0);
        GameObject round = Stage("Round");
        round.At(2, 0);
        // Staged with false; the pause test expects the glows on once paused and off after the
        // countdown.
        glows = Stage("Glows", false);
        glows.At(1);
        ads = Stage("Advertisements");
        ads.At(4);
        hud.Add<BoxCollider2D>();
        PauseButton pause = hud.Add<PauseButton>();
        hud.name = "Pause Button";
        pause.livesGameObject = lives;
        pause.scoreGameObject = score;
        pause.inPauseGameObject = inPause;
        pause.roundText = round;
        pause.glows = glows;
        counter = Stage("Counter");
        // Starts at 3; the resume test reads 2 and then 1 a second apart, and 3 again after the
        // countdown ends.
        counter.Add<EasyFontTextMesh>().Text = "3";
        ResumeGameCounter resume = counter.Add<ResumeGameCounter>();
        resume.pauseButton = hud;
        resume.livesGameObject = lives;
        resume.scoreGameObject = score;
        resume.advertisements = ads;
        resume.glows = glows;
        resume.pauseGameObjects = new[] { inPause.At(0) };
        // Starts disabled; tapping the pause button is expected to make the resume button
        // tappable.
        inPause.At(0).Add<CircleCollider2D>().enabled = false;
        inPause.At(0).Add<AudioFromAnim>();
        ResumeButton button = inPause.At(0).Add<ResumeButton>();
        button.resumeGameCounter = counter;
        button.pauseGameObjects = new[] { inPause.At(3) };
        Open();
        Host.Step();
    }

    [Fact]
    public void PauseStopsTimeAndShowsTheMenu_ResumeCountsDownInRealTime()
    {
        BuildPause();
        // 0.8 before pausing, so the test can see the pause keep it in currentTimeScale while the
        // scale itself is 0.
        Time.timeScale = 0.8f;
        Tap(hud);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(hud.Get<PauseButton>().paused);
        Assert.Equal(0.8f, hud.Get<PauseButton>().currentTimeScale);
        Assert.False(hud.Tappable() || hud.Is("Fade In"));
        Assert.True(inPause.At(0).Tappable() && inPause.Is("Fade In", 0) && glows.activeSelf && gui.Is("Fade In", 4));
        Assert.True(inPause.At(5).activeSelf && inPause.At(6).activeSelf && inPause.Is("Grow", 6, 0));

        // Read before resuming: the countdown runs with timeScale 0, so scaled time must not move
        // until it ends.
        float gameTime = Time.time;
        Tap(inPause.At(0));
        Assert.False(inPause.At(0).Tappable() || inPause.Is("Grow", 6, 0) || gui.Is("Fade In", 4));
        Assert.True(counter.activeSelf);
        // 1.05 s puts the check just past the first real-time second: 3 has become 2, and one
        // second later 1.
        Host.Run(1.05f);
        Assert.Equal("2", counter.Text());
        Host.Run(1f);
        Assert.Equal("1", counter.Text());
        Assert.False(ads.activeSelf || ads.At(4).activeSelf);
        Assert.Equal(gameTime, Time.time);
        // The third second ends the countdown at scale 1, not at the 0.8 saved when pausing.
        Host.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(counter.activeSelf || glows.activeSelf || hud.Get<PauseButton>().paused);
        Assert.Equal("3", counter.Text());
        Assert.True(hud.Tappable() && hud.Is("Fade In"));
        // After resuming, a lost life is ignored for about three seconds: still invulnerable at
        // 2.9 s, no longer by 3.1 s.
        Assert.True(Logic.invulnerabilty);
        Logic.SubstractLifeByOne();
        Assert.Equal(3, Logic.lives);
        Host.Run(2.9f);
        Assert.True(Logic.invulnerabilty);
        Host.Run(0.2f);
        Assert.False(Logic.invulnerabilty);
    }

    [Fact]
    public void ASecondResumeGivesAFullThreeSecondsOfInvulnerability()
    {
        BuildPause();
        Tap(hud);
        Tap(inPause.At(0));
        Host.Run(3.1f);
        // The second pause comes one second into the first three-second invulnerability, while
        // that one still runs.
        Host.Run(1f);
        Tap(hud);
        inPause.At(0).Get<CircleCollider2D>().enabled = true;
        Tap(inPause.At(0));
        Host.Run(3.1f);
        // Still invulnerable 2.5 s after the second countdown and no longer at 3.1 s: a whole
        // window from the second resume, not what was left of the first.
        Host.Run(2.5f);
        Assert.True(Logic.invulnerabilty);
        Host.Run(0.6f);
        Assert.False(Logic.invulnerabilty);
    }

    [Fact]
    public void EscapePausesAndResumes_SlowMotionIsRememberedAndAKabuPowerKeepsItsScale()
    {
        BuildPause();
        // With 0.5 when Escape pauses, PauseButton flags slow motion.
        Time.timeScale = 0.5f;
        Escape();
        Assert.True(hud.Get<PauseButton>().slowMotion);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(counter.activeSelf);
        // The second Escape resumes as the resume button does: the counter shows and the resume
        // button is not tappable.
        Escape();
        Assert.True(counter.activeSelf);
        Assert.False(inPause.At(0).Tappable());
        // With a Kabu power set during the countdown and character 2 selected, the countdown ends
        // at 0.6, that character's slow scale, rather than the 0.5 saved at the pause.
        Logic.powerUpKabu = true;
        Singleton<CharacterSingleton>.Instance.character.selected = 2;
        Host.Run(3.05f);
        Assert.Equal(0.6f, Time.timeScale);
        // Pausing at 0.6 during a Kabu power is not flagged as slow motion, though the scale is
        // still saved.
        Escape();
        Assert.False(hud.Get<PauseButton>().slowMotion);
        Assert.Equal(0.6f, hud.Get<PauseButton>().currentTimeScale);
    }

    GameObject panel, banner, store, resumeCounter, yes;

    /// <summary>
    /// mode selects the banner kind as the tests use it: 1 a rewarded ad, 2 free, and 3, 4 and 5
    /// paid at 10, 25 and 50 coins.
    /// </summary>
    void BuildContinue(int mode)
    {
        BuildRound();
        coinBar.Add<BoxCollider2D>();
        coinBar.At(3).Add<SpriteRenderer>();
        panel = Stage("Continue Panel");
        banner = panel.At(4);
        // Colliders on the panel's buttons; the too-few-coins test expects the first one turned
        // off.
        for (int i = 1; i < 4; i++)
            panel.At(i, 0).Add<BoxCollider2D>();
        panel.At(6, 0);
        panel.At(7, 1);
        banner.At(6).Add<BoxCollider2D>();
        yes = banner.At(5);
        yes.Add<BoxCollider2D>();
        yes.Add<AudioFromAnim>();
        // Staged with false; after the tap the tests expect either the store or the resume counter
        // to be active.
        store = Stage("Store", false);
        store.At(0);
        store.At(1).Add<CircleCollider2D>().enabled = false;
        resumeCounter = Stage("Resume Counter", false);
        glows = Stage("Glows");
        glows.At(1);
        YesContinue script = yes.Add<YesContinue>();
        script.continueBanner = mode;
        script.gamelogic = logic;
        script.resumeGameCounter = resumeCounter;
        script.store = store;
        script.coinBar = coinBar;
        script.glows = glows;
        Open();
        // After Open, the round is put by hand into its out-of-lives state: no lives, one attempt
        // used, panel faded in and banner grown.
        Logic.lives = 0;
        Logic.attempts = 1;
        panel.Anim().SetBool("Fade In", true);
        banner.Anim().SetBool("Grow", true);
    }

    /// <summary>
    /// The shared checks for a granted continue. Lives are read again after 0.7 s, once the banner
    /// has been hidden.
    /// </summary>
    void AssertContinued()
    {
        Assert.Equal(2, Logic.attempts);
        Assert.Equal(3, Logic.lives);
        Assert.True(resumeCounter.activeSelf);
        Assert.False(panel.Is("Fade In") || banner.Is("Grow") || coinBar.Tappable() || coinBar.At(3).Get<SpriteRenderer>().enabled);
        Host.Run(0.7f);
        Assert.False(banner.activeSelf);
        Assert.Equal(3, Logic.lives);
    }

    [Theory]
    [InlineData(3, 10)]
    [InlineData(4, 25)]
    [InlineData(5, 50)]
    public void APaidContinueTakesItsPriceOnceAndGivesThreeLives(int mode, int price)
    {
        // One coin more than the price, so exactly 1 is left: 11 − 10, 26 − 25 or 51 − 50.
        Coins = price + 1;
        BuildContinue(mode);
        Time.timeScale = 0f;
        Tap(yes);
        Assert.Equal(1, Coins);
        AssertContinued();
        // Checked again after AssertContinued's 0.7 s run, so the price is shown to be taken only
        // once.
        Assert.Equal(1, Coins);
    }

    [Theory]
    [InlineData(3, 10)]
    [InlineData(5, 50)]
    public void TooFewCoinsOpenTheStoreAndTakeNothing(int mode, int price)
    {
        // One coin short of the price: 9 or 49.
        Coins = price - 1;
        BuildContinue(mode);
        Tap(yes);
        Assert.Equal(price - 1, Coins);
        Assert.True(store.activeSelf && store.Is("Fade In") && store.At(1).Tappable());
        Assert.False(yes.Tappable() || panel.At(1, 0).Tappable());
        // The banner's child 6 stays tappable except in mode 5, the 50-coin banner.
        Assert.Equal(mode != 5, banner.At(6).Tappable());
        Assert.Equal(0, Logic.lives);
        Assert.Equal(1, Logic.attempts);
    }

    [Theory]
    [InlineData(ShowResult.Finished, true)]
    [InlineData(ShowResult.Skipped, false)]
    public void TheAdContinueGivesLivesOnlyForAFinishedAd(ShowResult result, bool continued)
    {
        BuildContinue(1);
        // A tap before any ad is ready gives no lives.
        Tap(yes);
        Assert.Equal(0, Logic.lives);
        Advertisement.ReadyForTest("rewardedVideo", result);
        // Only after ReadyForTest for rewardedVideo does a tap continue, and only with Finished;
        // Skipped leaves no lives, the banner grown and the counter hidden.
        Tap(yes);
        if (continued)
            AssertContinued();
        else
            Assert.True(Logic.lives == 0 && banner.Is("Grow") && !resumeCounter.activeSelf);
    }

    [Fact]
    public void TheFreeContinueGivesThreeLives()
    {
        BuildContinue(2);
        Tap(yes);
        AssertContinued();
        // Coins stay at 0, so no price is taken.
        Assert.Equal(0, Coins);
    }

    GameObject gameOver, finalBanner, blackSquare, fadeFinal;

    YesFinalBanner BuildFinalBanner()
    {
        StoreAssets();
        gameOver = Stage("Game Over");
        // The game-over buttons start with their colliders off. The tests expect child 2 back
        // after Yes, and children 0 and 3 after No.
        for (int i = 0; i < 3; i++)
            gameOver.At(i).Add<CircleCollider2D>().enabled = false;
        gameOver.At(3).Add<CapsuleCollider2D>().enabled = false;
        GameObject group = Stage("Final Group");
        finalBanner = group.At(0);
        blackSquare = Stage("Black Square");
        blackSquare.Add<GoToMenuOrGame>();
        fadeFinal = Stage("Fade Final");
        // A coin bar of its own, since this builder does not call BuildRound.
        coinBar = Stage("Coin Bar");
        foreach (int i in new[] { 0, 1 })
        {
            finalBanner.At(i).Add<BoxCollider2D>();
            finalBanner.At(i).Add<AudioFromAnim>();
        }
        YesFinalBanner yesFinal = finalBanner.At(0).Add<YesFinalBanner>();
        yesFinal.gameOverComponents = gameOver;
        yesFinal.blackSquare = blackSquare;
        // Character 5 is the one the try offer selects.
        yesFinal.charSelected = 5;
        NoFinalBanner no = finalBanner.At(1).Add<NoFinalBanner>();
        no.gameOverComponents = gameOver;
        no.inGame = Stage("In Game");
        no.inPause = Stage("In Pause");
        Open();
        // Both buttons share the same fade and coin bar animators, handed over after Open.
        yesFinal.fadeFinalBanner = no.fadeFinalBanner = fadeFinal.Anim();
        yesFinal.coinBar = no.coinBar = coinBar.Anim();
        // Banner grown and coin bar entered: the state the buttons are expected to undo.
        finalBanner.Anim().SetBool("Grow", true);
        coinBar.Anim().SetBool("Enter2", true);
        return yesFinal;
    }

    [Fact]
    public void TheOfferTriesTheCharacterAndClosesTheBanner()
    {
        // With 8 games played, Yes is the try-a-character offer: it selects character 5, stores
        // YesTry 1 and fades the black square with inGame set.
        PlayerPrefs.SetInt("GamePlayed", 8);
        BuildFinalBanner();
        Time.timeScale = 0f;
        Tap(finalBanner.At(0));
        Assert.Equal(5, Singleton<CharacterSingleton>.Instance.character.selected);
        Assert.Equal(1, PlayerPrefs.GetInt("YesTry"));
        Assert.True(blackSquare.Get<GoToMenuOrGame>().inGame && blackSquare.Is("Fade"));
        Assert.False(finalBanner.Is("Grow") || fadeFinal.Is("Fade In"));
        Host.Run(0.1f);
        Assert.True(gameOver.At(2).Tappable());
    }

    /// <summary>
    /// Each row maps games played and the promo flag to a product granted or a store page opened.
    /// 1, and 12 with promo, give the promo pack; 3 the fifth character; 12 without promo and 4 the
    /// store page; 16 the triple-hero pack; 32 no more ads.
    /// </summary>
    [Theory]
    [InlineData(1, false, "promo_pack_id", null)]
    [InlineData(3, false, "char5", null)]
    [InlineData(12, true, "promo_pack_id", null)]
    [InlineData(12, false, null, "market://details?id=com.example.kabusan")]
    [InlineData(4, false, null, "market://details?id=com.example.kabusan")]
    [InlineData(16, false, "herox3_pack_id", null)]
    [InlineData(32, false, "NoMoreAds", null)]
    public void EachGameCountMakesItsOffer(int played, bool promo, string granted, string url)
    {
        PlayerPrefs.SetInt("GamePlayed", played);
        // Every product id is offered at one price and purchases are set to pay, so whichever one
        // the banner buys goes through.
        foreach (string id in new[] { "promo_pack_id", "char5_id", "herox3_pack_id", "nomoreads_id" })
            UnityPurchasing.OfferForTest(id, "$1");
        UnityPurchasing.PayForTest(true);
        BuildFinalBanner().promo = promo;
        Tap(finalBanner.At(0));
        if (granted != null)
            Assert.Equal(1, EncryptedPlayerPrefs.GetInt(granted));
        // bought is true exactly when a product was granted; opening the store page buys nothing.
        Assert.Equal(granted != null, GameObject.FindGameObjectWithTag("Store Window Assets").Get<IAPManager>().bought);
        Assert.Equal(url == null ? new string[0] : new[] { url }, Application.openedURLs);
        // Only the promo pack leaves the coin bar's Enter2 off.
        Assert.Equal(granted != "promo_pack_id", coinBar.Is("Enter2"));
        Assert.False(finalBanner.Is("Grow"));
    }

    [Fact]
    public void NoClosesTheFinalBannerAndGivesTheGameOverButtonsBack()
    {
        BuildFinalBanner();
        Time.timeScale = 0f;
        Tap(finalBanner.At(1));
        Assert.False(finalBanner.Is("Grow") || fadeFinal.Is("Fade In"));
        // The game-over buttons come back only after 0.45 s: child 3 is still off then and on by
        // 0.55 s.
        Host.Run(0.45f);
        Assert.False(gameOver.At(3).Tappable());
        Host.Run(0.1f);
        Assert.True(gameOver.At(0).Tappable() && gameOver.At(3).Tappable());
        Assert.False(coinBar.Is("Enter2") || finalBanner.transform.parent.gameObject.activeSelf);
        // GameObject.Find skips objects not active in the hierarchy, so neither In Game nor In
        // Pause may still be active.
        Assert.False(GameObject.Find("In Game") != null || GameObject.Find("In Pause") != null);
    }

    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 1)]
    public void RetryFadesIntoTheGameAgainAndHomeFadesToTheMenu(bool home, int scene)
    {
        GameObject square = Stage("Black Square");
        // inGame starts opposite to what the button must set, so the assertion shows the button
        // changing it: Retry to true, Home to false.
        square.Add<GoToMenuOrGame>().inGame = home;
        GameObject button = Stage("Button");
        button.Add<CircleCollider2D>();
        button.Add<AudioFromAnim>();
        if (home)
            button.Add<HomeButton>().blackSquare = square;
        else
            button.Add<RetryButton>().blackSquare = square;
        Open();
        if (home)
        {
            // The first Escape must not fade; only after the button's Grow flag is set does Escape
            // act as Home.
            Escape();
            Assert.False(square.Is("Fade"));
            button.Anim().SetBool("Grow", true);
            Escape();
        }
        else
            Tap(button);
        Assert.True(square.Is("Fade"));
        Assert.Equal(!home, square.Get<GoToMenuOrGame>().inGame);
        Host.Fire(square, "LoadMenuOrGame");
        // One frame after LoadMenuOrGame the active scene is expected to be 2 for Retry and 1 for
        // Home.
        Host.Step();
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    GameObject share, permission, ok, retryButton;

    void BuildShare()
    {
        share = Stage("Share");
        retryButton = Stage("Retry");
        GameObject homeButton = Stage("Home");
        GameObject noAds = Stage("No Ads");
        permission = Stage("Permission", false);
        GameObject fadePermission = Stage("Fade Permission");
        ok = permission.At(0, 0);
        share.Add<CircleCollider2D>();
        retryButton.Add<CircleCollider2D>();
        homeButton.Add<CircleCollider2D>();
        noAds.Add<CapsuleCollider2D>();
        ok.Add<BoxCollider2D>().enabled = false;
        share.Add<AudioFromAnim>();
        ok.Add<AudioFromAnim>();
        ShareButton button = share.Add<ShareButton>();
        OkPermission okButton = ok.Add<OkPermission>();
        // The share and OK scripts get the same permission object, fade animator and button
        // colliders, which both are expected to turn off and back on.
        button.permissionComponents = okButton.permissionComponents = permission;
        button.retryButton = okButton.retryButton = retryButton.Get<CircleCollider2D>();
        button.homeShare = okButton.homeShare = homeButton.Get<CircleCollider2D>();
        button.shareButton = share.Get<CircleCollider2D>();
        button.noAds = okButton.noAds = noAds.Get<CapsuleCollider2D>();
        button.okButton = ok.Get<BoxCollider2D>();
        okButton.shareButton = share;
        Open();
        button.fadePermission = okButton.fadePermission = fadePermission.Anim();
        button.permissionBanner = permission.Anim(0);
    }

    /// <summary>The intent started on the activity: its calls by method name.</summary>
    static string[] SharedIntent()
    {
        var started = AndroidJavaObject.calls.Where(c => c.method == "startActivity").ToArray();
        if (started.Length == 0)
            return new string[0];
        // Single fails the test if the activity was started more than once.
        var intent = (AndroidJavaObject)started.Single().args[0];
        // Each call made on that intent, as its method name followed by its arguments joined by
        // spaces, for example setType image/jpeg.
        return AndroidJavaObject.calls.Where(c => c.target == intent).Select(c => c.method + " " + string.Join(" ", c.args)).ToArray();
    }

    [Fact]
    public void TheFirstShareAsksPermissionAndSharesAScreenshot_LaterTapsShowTheBannerAndOkShares()
    {
        BuildShare();
        Tap(share);
        // The tap itself shares nothing yet.
        Assert.Empty(SharedIntent());
        // The player answers the permission dialog; the share starts once the screenshot is written.
        for (int i = 0; i < 5 && SharedIntent().Length == 0; i++)
            Host.Step();
        string path = Application.persistentDataPath + "/Kabusan.jpeg";
        Assert.Equal(new[] { "setAction android.content.Intent.ACTION_SEND", "putExtra android.content.Intent.EXTRA_STREAM android.net.Uri", "setType image/jpeg" }, SharedIntent());
        Assert.Equal("file:" + path, AndroidJavaObject.calls.Single(c => c.method == "parse").args[0]);
        Assert.Equal(new[] { Path.Combine(Application.persistentDataPath, "Kabusan.jpeg") }, Application.screenshots);
        Assert.True(File.Exists(path));
        // Stored once the first share has gone through.
        Assert.Equal(1, PlayerPrefs.GetInt("GivePermission"));

        // Cleared, so the second share's calls are counted alone.
        AndroidJavaObject.calls.Clear();
        Tap(share);
        Host.Step();
        Assert.Empty(SharedIntent());
        Assert.True(permission.activeSelf && permission.Is("Grow", 0) && ok.Tappable());
        Assert.False(share.Tappable() || retryButton.Tappable());
        Tap(ok);
        Assert.False(ok.Tappable() || permission.Is("Grow", 0));
        Host.Run(0.4f);
        Assert.True(share.Tappable() && retryButton.Tappable());
        Assert.False(permission.activeSelf);
        Assert.Equal(3, SharedIntent().Length);
    }

    [Fact]
    public void OkSharesOnceThePlayerGrantsAPermissionNotYetGiven()
    {
        // With GivePermission already stored, the first tap acts like the second tap of the test
        // above: OK is needed before anything is shared.
        PlayerPrefs.SetInt("GivePermission", 1);
        BuildShare();
        Tap(share);
        Tap(ok);
        Host.Run(0.4f);
        Assert.False(permission.activeSelf);
        Assert.Equal(3, SharedIntent().Length);
    }

    [Fact]
    public void OfflineSharingOnlyShowsAMessage()
    {
        BuildShare();
        Application.internetReachability = NetworkReachability.NotReachable;
        Tap(share);
        Host.Step();
        // Offline, a share tap only shows this message: no screenshot is written and no intent is
        // started.
        Assert.Equal("You need to be connected to internet", Dialog);
        Assert.Empty(Application.screenshots);
        Tap(share);
        Tap(ok);
        Host.Run(0.35f);
        // Two dialogs after the two share attempts, and still nothing shared.
        Assert.Equal(2, DeviceDialog.shown.Count);
        Assert.Empty(SharedIntent());
    }

    [Fact]
    public void TheCameraPlaysTheMusicHandsItOverAndShakes()
    {
        GameObject rig = Stage("Rig");
        GameObject cam = rig.At(0);
        cam.Add<AudioSource>();
        cam.Add<AudioSource>().clip = new AudioClip { name = "Loop" };
        rig.At(1).Add<SpriteRenderer>();
        rig.At(1).SetActive(false);
        rig.At(2).SetActive(false);
        CameraAudioFromAnimator music = cam.Add<CameraAudioFromAnimator>();
        music.music = new AudioClip { name = "Music" };
        Open();
        // Set just before PlayMusicOnQueue, which the test expects to put the camera at y -0.76
        // for this model.
        SystemInfo.deviceModel = "iPad8,1";
        Host.Fire(cam, "PlayMusicOnQueue");
        AudioSource[] sources = cam.GetComponents<AudioSource>();
        Assert.True(sources[0].isPlaying && sources[0].clip == music.music);
        Assert.False(cam.Get<Animator>().enabled);
        Assert.Equal(-0.76f, cam.transform.localPosition.y);
        // After 67 s the second source, holding the Loop clip, is playing; after 67 s more the
        // first source has started its music over, with its time under 1 s.
        Host.Run(67f, 0.1f);
        Assert.True(sources[1].isPlaying);
        Host.Run(67f, 0.1f);
        Assert.True(sources[0].time < 1f);

        // MoveCamera shows both rig children and shakes the rig away from (0, 0, -10); within 0.6
        // s it is back at rest, with child 1 hidden again and child 2 still shown.
        music.MoveCamera();
        Host.Step();
        Assert.True(rig.At(1).activeSelf && rig.At(2).activeSelf);
        Assert.NotEqual(new Vector3(0, 0, -10), rig.transform.localPosition);
        Host.Run(0.6f);
        Assert.Equal(new Vector3(0, 0, -10), rig.transform.localPosition);
        Assert.False(rig.At(1).activeSelf);
        Assert.True(rig.At(2).activeSelf);

        // Started with 1 and 0.2, the shake still has the rig off its rest position after a
        // second, and it is back at rest on the frame after cycleEnd is set.
        music.StartCoroutine(music.CameraVibratePowerUp(1f, 0.2f));
        Host.Run(1f);
        Assert.NotEqual(new Vector3(0, 0, -10), rig.transform.localPosition);
        music.cycleEnd = true;
        Host.Step();
        Assert.Equal(new Vector3(0, 0, -10), rig.transform.localPosition);
    }

    [Fact]
    public void AudioFromAnimPlaysTouchAndAnimationEventSounds()
    {
        GameObject button = Stage("Button");
        button.Add<AudioSource>();
        AudioFromAnim audio = button.Add<AudioFromAnim>();
        audio.touchSound = new AudioClip { name = "Touch" };
        audio.sound = new AudioClip { name = "Sound" };
        audio.volume = 0.4f;
        Open();
        Host.Step();
        // PlayOnTouch plays at the volume passed, PlayAudio at the component's own 0.4; both are
        // expected on Sound(1), in that order.
        audio.PlayOnTouch(0.7f);
        audio.PlayAudio();
        Assert.Equal(new[] { ("Touch", 0.7f), ("Sound", 0.4f) }, Sound(1).oneShots.Select(s => (s.clip.name, s.volume)));
        var clip = new AudioClip { name = "Wind" };
        // These events play on the button's own source: three one-shots in all, the first at a
        // volume between 0.3 and 0.5, the second at pitch 0.9, leaving the source's pitch at 1.35.
        Host.Fire(button, "ColderNorthWind", clip);
        Host.Fire(button, "PlayOnAnimSetSlow", clip);
        Host.Fire(button, "PlayOnCollideSkull", new[] { clip, clip });
        AudioSource own = button.Get<AudioSource>();
        Assert.InRange(own.oneShots[0].volume, 0.3f, 0.5f);
        Assert.Equal(0.9f, own.oneShots[1].pitch);
        Assert.Equal(1.35f, own.pitch);
        Assert.Equal(3, own.oneShots.Count);
    }

    [Fact]
    public void BudaBannerShowsTheBeansAndTakesTheParticlesThatFallBelowIt()
    {
        // 40 beans in phase 1, whose target is budaPhases[1] = 300, so the text reads 40/300.
        EncryptedPlayerPrefs.SetInt("BudaBeans", 40);
        EncryptedPlayerPrefs.SetInt("BudaPhase", 1);
        GameObject root = Stage("Buda");
        ParticleSystem part = root.At(0).Add<ParticleSystem>();
        root.At(1, 0, 0, 0).Add<EasyFontTextMesh>();
        BudaBanner buda = root.At(1, 0).Add<BudaBanner>();
        buda.budaPhases = new[] { 50, 300 };
        buda.beanSound = beanSound;
        Open();
        Assert.Equal("40/300", root.At(1, 0, 0, 0).Text());
        part.Emit(3);
        var particles = new ParticleSystem.Particle[3];
        part.GetParticles(particles);
        // Two of the three particles are moved down to y -2 and -1.6. After 0.1 s one is left, and
        // the bean sound has played at pitch 2.
        particles[0].position = new Vector3(0, -2, 0);
        particles[2].position = new Vector3(0, -1.6f, 0);
        part.SetParticles(particles, 3);
        Host.Run(0.1f);
        Assert.Equal(1, part.particleCount);
        Assert.True(root.Is("enter", 1, 0));
        Assert.Equal(beanSound, Sound(2).oneShots.Single().clip);
        Assert.Equal(2f, Sound(2).pitch);
    }
}

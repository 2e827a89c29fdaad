/*
 * Tests for the main menu scene. Each test stages the game objects and components that the menu
 * scripts look up, wakes them with Open, and advances simulated time with Host.Step and Host.Run.
 * It then checks animator states, whether objects can be tapped, player prefs, the mixer snapshot
 * and the service state. BuildMenu wires the play button, quit dialog, mode screen, logo and promo
 * banner to one another. BuildSettings then fills in the settings object that BuildMenu staged.
 * Timed checks often bracket a transition from both sides, asserting one state just before a delay
 * ends and the other just after it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>The main menu (build index 1).</summary>
public class MainMenuTests : SceneTest
{
    /// <summary>
    /// These hold the objects BuildMenu stages so that assertions can reach them later. They stay
    /// null in tests that stage only their own buttons and never call BuildMenu.
    /// </summary>
    GameObject mainMenu, selectMode, quitGame, settings, logo, background, promo, fade, coinBar;
    /// <summary>
    /// One mixer is shared by the logo's CameraMove and all four settings toggles. The snapshot
    /// that CameraMove applies at start and the one a toggle switches to are therefore read from
    /// the same currentSnapshot.
    /// </summary>
    readonly AudioMixer mixer = new AudioMixer();

    public MainMenuTests() : base(1) { }

    /// <summary>The menu, quit dialog, mode screen, settings and promo banner as the scripts reach
    /// them, staged; Open wakes them.</summary>
    PlayButton BuildMenu()
    {
        // Children 0 to 11 are created first, so every index a script looks up exists even where
        // nothing is added. At with several indices walks down the hierarchy, so 4/0/0 is the text
        // that shows the stored high score.
        mainMenu = Stage("Main Menu");
        for (int i = 0; i < 12; i++)
            mainMenu.At(i);
        foreach (int i in new[] { 4, 7, 10, 11 })
            mainMenu.At(i, 0);
        mainMenu.At(4, 0, 0).Add<EasyFontTextMesh>();
        // Children 0 to 3 get a collider and sound, and these are the ones the tests tap or check
        // for tappability. The play button is child 0, the settings button is child 1, and child 3
        // is checked after dialogs close.
        for (int i = 0; i < 4; i++)
        {
            mainMenu.At(i).Add<CircleCollider2D>();
            mainMenu.At(i).Add<AudioFromAnim>();
        }
        // The dialog is staged inactive, and its yes and no colliders start disabled. The escape
        // tests expect them to become tappable only about 0.45 s after the dialog opens. NoExit is
        // given the menu so that it can hand control back when the dialog closes.
        quitGame = Stage("Quit Game", false);
        for (int i = 0; i < 4; i++)
            quitGame.At(i);
        quitGame.At(1).Add<BoxCollider2D>().enabled = false;
        quitGame.At(2).Add<BoxCollider2D>().enabled = false;
        quitGame.At(1).Add<AudioFromAnim>();
        quitGame.At(2).Add<AudioFromAnim>();
        quitGame.At(1).Add<YesExit>();
        quitGame.At(2).Add<NoExit>().mainMenu = mainMenu;
        // The mode screen starts inactive, with both button colliders disabled. The play test
        // expects both to be tappable once the screen has replaced the menu.
        selectMode = Stage("Select Mode", false);
        selectMode.At(2, 0);
        selectMode.At(5, 0);
        selectMode.At(6, 0);
        selectMode.At(0).Add<CircleCollider2D>().enabled = false;
        selectMode.At(3).Add<BoxCollider2D>().enabled = false;
        settings = Stage("Settings", false);
        settings.At(14, 0);
        logo = Stage("Logo");
        logo.Add<SpriteRenderer>();
        // CameraMove is given the scene camera and the shared mixer. The snapshot test reads the
        // mixer after a single step, which shows the stored music and effects prefs are applied at
        // start.
        CameraMove move = logo.Add<CameraMove>();
        move.mainCamera = camera.Get<Camera>();
        move.isLogo = true;
        move.audioMixer = mixer;
        background = Stage("Background");
        promo = Stage("Promo Banner");
        fade = Stage("Fade");
        coinBar = Stage("Coin Bar");
        // The play button receives every object it moves between: the menu it hides, the mode
        // screen it shows, and the quit, logo, background and banner objects.
        PlayButton play = mainMenu.At(0).Add<PlayButton>();
        play.mainMenu = mainMenu;
        play.selectMode = selectMode;
        play.background = background;
        play.logo = logo;
        play.quitGame = quitGame;
        // The existing Animator is reused when present; otherwise one is added. Either way, the
        // play button and both banner buttons hold the same animator instances.
        play.promoBanner = promo.Get<Animator>() ?? promo.Add<Animator>();
        play.fadeBanner = fade.Get<Animator>() ?? fade.Add<Animator>();
        play.coinbar = coinBar.Get<Animator>() ?? coinBar.Add<Animator>();
        // Child 0 is the no button and child 1 the yes button: noYes is true only when i is 1. The
        // tests tap child 0 to decline and child 1 to buy. Both buttons share the play button's
        // coin bar and fade animators, so closing from either one stops the animations the play
        // button started.
        for (int i = 0; i < 2; i++)
        {
            promo.At(i).Add<CircleCollider2D>();
            promo.At(i).Add<AudioFromAnim>();
            YesNoBanner banner = promo.At(i).Add<YesNoBanner>();
            banner.noYes = i == 1;
            banner.mainMenu = mainMenu;
            banner.coinBar = play.coinbar;
            banner.fadeOverMainMenu = play.fadeBanner;
        }
        return play;
    }

    /// <summary>
    /// Tests that must add components to menu objects before the scripts wake call BuildMenu and
    /// Open separately instead.
    /// </summary>
    void OpenMenu()
    {
        BuildMenu();
        Open();
    }

    [Fact]
    public void MenuEntersInTurnShowsTheHighScoreAndConnectsOnline()
    {
        // The score is stored encrypted before Open, so the menu reads 150 when it wakes. After
        // one step only the score (4/0) grows. By 0.1 s children 1 and 0 grow, and by 0.5 s the
        // enter animation on 7/0 and the grow on child 3 have also started.
        EncryptedPlayerPrefs.SetInt("score", 150);
        OpenMenu();
        Host.Step();
        Assert.True(mainMenu.Is("Grow", 4, 0));
        Assert.False(mainMenu.Is("Grow", 1));
        Host.Run(0.1f);
        Assert.True(mainMenu.Is("Grow", 1) && mainMenu.Is("Grow", 0));
        Assert.False(mainMenu.Is("enter", 7, 0));
        Host.Run(0.4f);
        Assert.True(mainMenu.Is("enter", 7, 0) && mainMenu.Is("Grow", 3));
        Assert.True(background.Is("Move"));
        Assert.Equal("150", mainMenu.At(4, 0, 0).Text());
        // This test leaves network reachability unchanged, and here the menu connects on wake and
        // writes Connect as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Connect"));
        Assert.True(GooglePlayConnection.Instance.IsConnected);

        // The online best is below the stored score, so the handler sends the stored one, once
        // even after the menu was hidden and shown again.
        mainMenu.SetActive(false);
        mainMenu.SetActive(true);
        // The list records, in order, the all-time global score that each submitted-score callback
        // reports. Two entries, 150 then 120, show that the menu's handler added exactly one
        // submission after the hide and show.
        var answers = new System.Collections.Generic.List<long>();
        UM_GameServiceManager.ActionScoreSubmitted += r => answers.Add(r.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL).LongScore);
        UM_GameServiceManager.Instance.SubmitScore("Kabusan_MaxScore", 120);
        Assert.Equal(new long[] { 150, 120 }, answers);
    }

    /// <summary>
    /// Row one: with no stored pref and no network, nothing connects. Row two: a stored Connect of
    /// 1 connects even without a network and leaves the pref at 1. Row three: with no stored pref,
    /// a local-area network alone does not connect. GetInt returns 0 for a missing key, so an
    /// expected pref of 0 covers both an unset key and a written 0.
    /// </summary>
    [Theory]
    [InlineData(false, 0, NetworkReachability.NotReachable, false, 0)]
    [InlineData(true, 1, NetworkReachability.NotReachable, true, 1)]
    [InlineData(true, 0, NetworkReachability.ReachableViaLocalAreaNetwork, false, 0)]
    public void GameServicesConnectOnlyWhenOnlineAtFirstOrWhenAskedBefore(bool stored, int connect, NetworkReachability network, bool connected, int pref)
    {
        if (stored)
            PlayerPrefs.SetInt("Connect", connect);
        Application.internetReachability = network;
        OpenMenu();
        Host.Step();
        Assert.Equal(connected, GooglePlayConnection.Instance.IsConnected);
        Assert.Equal(pref, PlayerPrefs.GetInt("Connect"));
    }

    [Fact]
    public void PromoOfferShowsOnceAndNoClosesItAndGivesTheMenuBack()
    {
        // This pref and the stored assets are in place before Open, so the promo opens as soon as
        // the menu wakes. OnlyOne then reads 1, and play is blocked while the offer is up.
        PlayerPrefs.SetInt("FirstBanner", 3);
        StoreAssets();
        OpenMenu();
        Assert.False(mainMenu.At(0).Tappable());
        Assert.True(promo.Is("Grow") && fade.Is("Fade In") && coinBar.Is("Enter"));
        Assert.Equal(1, PlayerPrefs.GetInt("OnlyOne"));
        Host.Step();
        // Tapping no (child 0) stops the promo, fade and coin bar animations at once. Menu child 3
        // becomes tappable between 0.4 s and 0.6 s after the tap.
        Tap(promo.At(0));
        Assert.False(promo.Is("Grow") || fade.Is("Fade In") || coinBar.Is("Enter"));
        Host.Run(0.4f);
        Assert.False(mainMenu.At(3).Tappable());
        Host.Run(0.2f);
        Assert.True(mainMenu.At(3).Tappable());
    }

    [Theory]
    [InlineData(true, 450, false)]
    [InlineData(false, 0, true)]
    public void PromoYesBuysThePackAndClosesOnlyWhenTheBalanceChanges(bool paid, int coins, bool stillOpen)
    {
        PlayerPrefs.SetInt("FirstBanner", 3);
        UnityEngine.Purchasing.UnityPurchasing.OfferForTest("promo_pack_id", "$0.99");
        UnityEngine.Purchasing.UnityPurchasing.PayForTest(paid);
        GameObject store = StoreAssets();
        OpenMenu();
        Host.Step();
        Tap(promo.At(1));
        Assert.Equal(coins, Coins);
        Assert.Equal(stillOpen, promo.Is("Grow"));
        Assert.Equal(!stillOpen, mainMenu.At(0).Tappable());
        Assert.Equal(paid, store.Get<IAPManager>().bought);
    }

    [Fact]
    public void PlayHidesTheMenuShowsTheModeScreenAndShakesTheCamera()
    {
        // Waiting 0.6 s lets the menu finish entering; the escape tests show input is ignored at
        // 0.3 s. One step after the tap, the camera has left its rest position of (0, 0, -10) and
        // the logo's layer is 9.
        OpenMenu();
        Host.Run(0.6f);
        Tap(mainMenu.At(0));
        Host.Step();
        Assert.NotEqual(new Vector3(0, 0, -10), camera.transform.localPosition);
        Assert.Equal(9, logo.layer);
        // The menu's grow animations stop within 0.2 s, but the menu stays active until somewhere
        // between 0.2 s and 0.9 s. By 0.9 s the mode screen is animating in, both of its buttons
        // are tappable and the camera is back at rest.
        Host.Run(0.2f);
        Assert.False(mainMenu.Is("Grow", 3) || mainMenu.Is("Grow", 1));
        Assert.True(mainMenu.activeSelf);
        Host.Run(0.7f);
        Assert.False(mainMenu.activeSelf);
        Assert.True(selectMode.activeSelf && selectMode.Is("Grow", 2, 0) && selectMode.Is("Font Fade In", 3));
        Assert.True(selectMode.At(0).Tappable() && selectMode.At(3).Tappable());
        Assert.Equal(new Vector3(0, 0, -10), camera.transform.localPosition);
    }

    [Fact]
    public void EscapeOpensTheQuitDialogAndNoExitClosesItYesExitQuits()
    {
        OpenMenu();
        Host.Run(0.6f);
        Escape();
        Assert.True(quitGame.activeSelf && quitGame.Is("Grow", 1) && quitGame.Is("Fade In", 3));
        Assert.False(mainMenu.At(0).Tappable() || mainMenu.At(3).Tappable());
        Assert.False(quitGame.At(2).Tappable());
        Host.Run(0.45f);
        Assert.True(quitGame.At(1).Tappable() && quitGame.At(2).Tappable());

        // A second escape while the dialog is open closes it, just as the no button does. The
        // dialog is inactive and the menu's buttons work again within 0.35 s.
        Escape();
        Assert.False(quitGame.At(1).Tappable() || quitGame.Is("Grow", 0));
        Host.Run(0.35f);
        Assert.False(quitGame.activeSelf);
        Assert.True(mainMenu.At(0).Tappable() && mainMenu.At(3).Tappable());

        Escape();
        Host.Run(0.45f);
        Tap(quitGame.At(2));
        Host.Run(0.35f);
        Assert.False(quitGame.activeSelf);
        Escape();
        Host.Run(0.45f);
        // Yes requests the quit after a delay. The quit has not been requested at 0.9 s after the
        // tap but has been by 1.05 s.
        Tap(quitGame.At(1));
        Host.Run(0.9f);
        Assert.False(Application.quitRequested);
        Host.Run(0.15f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void EscapeIsIgnoredBeforeTheMenuEntersAndWhileTheDialogOpens_ASecondQuitTapIsIgnored()
    {
        OpenMenu();
        Host.Run(0.3f);
        Escape();
        Assert.False(quitGame.activeSelf);
        Host.Run(0.3f);
        Escape();
        Assert.True(quitGame.activeSelf);
        Host.Run(0.1f);
        // A further escape 0.1 s later, while the dialog is still opening, is ignored, so the
        // dialog stays open and keeps growing.
        Escape();
        Assert.True(quitGame.activeSelf && quitGame.Is("Grow", 0));
        Host.Run(0.4f);
        Tap(quitGame.At(1));
        // Host.Tap reports whether a tap was taken. After the first yes tap, a second tap on the
        // same button returns false.
        Assert.False(Host.Tap(quitGame.At(1)));
    }

    /// <summary>
    /// Children 3 and 4 are the music on and off buttons, 6 and 7 are the effects on and off
    /// buttons, and 13 is the back button. BuildSettings must run after BuildMenu, because settings
    /// and mainMenu are assigned there. Each toggle gets a text mesh whose top colour turns grey
    /// when that toggle is the one shown as tappable.
    /// </summary>
    void BuildSettings()
    {
        for (int i = 0; i < 15; i++)
            settings.At(i);
        foreach (int i in new[] { 3, 4, 6, 7 })
        {
            settings.At(i).Add<BoxCollider2D>();
            settings.At(i).Add<EasyFontTextMesh>();
            settings.At(i).Add<AudioFromAnim>();
        }
        settings.At(3).Add<OnMusicButton>().audioMixer = mixer;
        settings.At(4).Add<OffMusicButton>().audioMixer = mixer;
        settings.At(6).Add<OnSFXButton>().audioMixer = mixer;
        settings.At(7).Add<OffSFXButton>().audioMixer = mixer;
        settings.At(13).Add<CircleCollider2D>();
        settings.At(13).Add<AudioFromAnim>();
        SettingsBackButton back = settings.At(13).Add<SettingsBackButton>();
        back.mainMenu = mainMenu;
        back.settingsMenu = settings;
    }

    [Fact]
    public void SettingsOpensFromTheMenuAndItsBackButtonReturnsByTapOrEscape()
    {
        // The settings button is added before Open so that it wakes with the rest of the menu.
        BuildMenu();
        BuildSettings();
        SettingsButton button = mainMenu.At(1).Add<SettingsButton>();
        button.mainMenu = mainMenu;
        button.settingsMenu = settings;
        Open();
        Host.Run(0.6f);
        // The menu is still active 0.6 s after the tap and gone by 0.7 s, with settings growing
        // in. Children 1, 11 and 13 grow within a further 0.5 s.
        Tap(mainMenu.At(1));
        Host.Run(0.6f);
        Assert.True(mainMenu.activeSelf);
        Host.Run(0.1f);
        Assert.False(mainMenu.activeSelf);
        Assert.True(settings.activeSelf && settings.Is("Grow", 14, 0));
        Host.Run(0.5f);
        Assert.True(settings.Is("Grow", 1) && settings.Is("Grow", 11) && settings.Is("Grow", 13));

        // The back tap swaps the screens back between 0.7 s and 0.8 s and starts the menu's 10/0
        // grow.
        Tap(settings.At(13));
        Host.Run(0.7f);
        Assert.True(settings.activeSelf);
        Host.Run(0.1f);
        Assert.False(settings.activeSelf || settings.Is("Grow", 1) || settings.Is("Grow", 14, 0));
        Assert.True(mainMenu.activeSelf && mainMenu.Is("Grow", 10, 0));

        // Settings is shown by hand here. The first escape, 0.3 s after showing, is ignored:
        // settings is still active 1.2 s after showing, although a working escape closes it within
        // about 0.8 s. The second escape, at 1.4 s, does close it.
        mainMenu.SetActive(false);
        settings.SetActive(true);
        Host.Run(0.3f);
        Escape();
        Host.Run(0.9f);
        Assert.True(settings.activeSelf);
        Host.Run(0.2f);
        Escape();
        Host.Run(0.9f);
        Assert.False(settings.activeSelf);
    }

    [Fact]
    public void MusicAndEffectsTogglesSetThePrefsColoursAndMixer()
    {
        BuildMenu();
        BuildSettings();
        Open();
        // After one step with no stored prefs, CameraMove has applied BothOn. When settings
        // appears, only the off buttons can be tapped.
        Host.Step();
        settings.SetActive(true);
        Assert.Equal("BothOn", mixer.currentSnapshot.name);
        Assert.False(settings.At(3).Tappable());
        Assert.True(settings.At(4).Tappable());

        // The snapshot name follows the pair of prefs. Music off gives MusicOff, then effects off
        // gives BothOff, then music on gives SfxOff, and effects on returns to BothOn. Within each
        // pair, only the button for the other state is tappable, and the tappable one is tinted
        // grey.
        Tap(settings.At(4));
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal("MusicOff", mixer.currentSnapshot.name);
        Assert.False(settings.At(4).Tappable());
        Assert.True(settings.At(3).Tappable());
        Assert.Equal(Color.grey, settings.At(3).Get<EasyFontTextMesh>().FontColorTop);
        Assert.NotEqual(Color.grey, settings.At(4).Get<EasyFontTextMesh>().FontColorTop);
        Tap(settings.At(7));
        Assert.Equal(0, PlayerPrefs.GetInt("Sfx"));
        Assert.Equal("BothOff", mixer.currentSnapshot.name);
        Tap(settings.At(3));
        Assert.Equal("SfxOff", mixer.currentSnapshot.name);
        Tap(settings.At(6));
        Assert.Equal(1, PlayerPrefs.GetInt("Sfx"));
        Assert.Equal("BothOn", mixer.currentSnapshot.name);
        Assert.True(settings.At(7).Tappable() && !settings.At(6).Tappable());
    }

    [Fact]
    public void ThePairsShowTheStoredStateWhenTheyAppear()
    {
        BuildMenu();
        BuildSettings();
        Open();
        // The prefs are set after Open but before settings is activated, so the toggles read them
        // when they appear. Music 0 leaves only the music on button tappable, and it is tinted
        // grey. Effects 1 leaves only the effects off button tappable.
        PlayerPrefs.SetInt("Music", 0);
        PlayerPrefs.SetInt("Sfx", 1);
        settings.SetActive(true);
        Assert.True(settings.At(3).Tappable() && !settings.At(4).Tappable());
        Assert.Equal(Color.grey, settings.At(3).Get<EasyFontTextMesh>().FontColorTop);
        Assert.True(settings.At(7).Tappable() && !settings.At(6).Tappable());
    }

    [Theory]
    [InlineData(0, 0, "BothOff")]
    [InlineData(0, 1, "SfxOff")]
    [InlineData(1, 0, "MusicOff")]
    [InlineData(2, 1, "BothOn")]
    public void CameraMoveAppliesTheStoredSnapshotAtStart(int sfx, int music, string snapshot)
    {
        PlayerPrefs.SetInt("Sfx", sfx);
        PlayerPrefs.SetInt("Music", music);
        OpenMenu();
        Host.Step();
        Assert.Equal(snapshot, mixer.currentSnapshot.name);
    }

    [Fact]
    public void CreditsGrowOverTheSettingsAndTheirBackButtonShowsSettingsAgain()
    {
        BuildMenu();
        BuildSettings();
        // The credits panel starts inactive with eight animated children, and its first child is
        // hidden separately so the test can see it being revealed.
        GameObject aboutUs = Stage("About Us", false);
        for (int i = 0; i < 8; i++)
            aboutUs.At(i).Add<Animator>();
        aboutUs.At(0).SetActive(false);
        GameObject back = aboutUs.At(7);
        back.Add<CircleCollider2D>();
        back.Add<AudioFromAnim>();
        back.Add<AboutUsBackbutton>().settingsMenu = settings;
        GameObject about = settings.At(5);
        about.Add<CircleCollider2D>();
        about.Add<AudioFromAnim>();
        AboutUsButton button = about.Add<AboutUsButton>();
        button.settingsMenu = settings;
        button.aboutUs = aboutUs;
        Open();
        settings.SetActive(true);
        Host.Run(0.5f);
        // The credits activate at once and settings child 11 stops growing. Within 0.5 s, settings
        // children 1 and 12 have stopped and credits child 1 grows. By 0.9 s the credits back
        // button (child 7) grows and settings child 0 is hidden.
        Tap(about);
        Assert.True(aboutUs.activeSelf);
        Assert.False(settings.Is("Grow", 11));
        Host.Run(0.5f);
        Assert.False(settings.Is("Grow", 1) || settings.Is("Grow", 12));
        Assert.True(aboutUs.At(0).activeSelf && aboutUs.Is("Grow", 1));
        Host.Run(0.4f);
        Assert.True(aboutUs.Is("Grow", 7));
        Assert.False(settings.At(0).activeSelf);

        // Escape closes the credits. Within 0.2 s children 7 and 5 stop while child 1 still grows.
        // By 0.5 s the panel has finished, settings child 0 is visible again and the back button
        // is hidden.
        Escape();
        Host.Run(0.2f);
        Assert.False(aboutUs.Is("Grow", 7) || aboutUs.Is("Grow", 5));
        Assert.True(aboutUs.Is("Grow", 1));
        Host.Run(0.3f);
        Assert.False(aboutUs.Is("Grow", 1));
        Assert.True(settings.At(0).activeSelf);
        Assert.False(back.activeSelf);
    }

    [Fact]
    public void GoogleConnectTintsByTheConnectionAndTogglesIt()
    {
        var on = new Material();
        var off = new Material();
        GameObject button = Stage("Google");
        button.Add<SpriteRenderer>();
        button.Add<BoxCollider2D>();
        button.Add<AudioFromAnim>();
        GoogleConnect connect = button.Add<GoogleConnect>();
        connect.defaultMaterial = on;
        connect.grayMaterial = off;
        Open();
        Host.Step();
        // Before any connection the button shows the grey material.
        Assert.Same(off, button.Get<SpriteRenderer>().sharedMaterial);
        // The scale is set to 2 so the check after the tap shows that the tap resets it to one.
        button.transform.localScale = new Vector3(2, 2, 2);
        Host.Step();
        Tap(button);
        Assert.True(GooglePlayConnection.Instance.IsConnected);
        Assert.Equal(1, PlayerPrefs.GetInt("Connect"));
        Assert.Same(on, button.Get<SpriteRenderer>().sharedMaterial);
        Assert.Equal(Vector3.one, button.transform.localScale);
        // A second tap disconnects and writes Connect as 0.
        Tap(button);
        Assert.False(GooglePlayConnection.Instance.IsConnected);
        Assert.Equal(0, PlayerPrefs.GetInt("Connect"));
        // The connection is made while the button is inactive, so the material it shows on
        // reactivation proves the button rereads the connection state when enabled.
        button.SetActive(false);
        GooglePlayConnection.Instance.Connect();
        button.SetActive(true);
        Assert.Same(on, button.Get<SpriteRenderer>().sharedMaterial);
    }

    [Fact]
    public void LeaderboardsAndAchievementsShowWhenConnectedElseConnectFirst()
    {
        GameObject boards = Stage("Leaderboards");
        boards.Add<BoxCollider2D>();
        boards.Add<AudioFromAnim>();
        boards.Add<LeaderboardsButton>();
        GameObject achievements = Stage("Achievements");
        achievements.Add<BoxCollider2D>();
        achievements.Add<AudioFromAnim>();
        achievements.Add<AchievementsButton>();
        Open();
        Host.Step();
        // When not connected, the first tap connects, but the leaderboard UI appears only after a
        // delay of up to 1.05 s. Once connected, achievements show immediately on tap.
        Tap(boards);
        Assert.True(GooglePlayConnection.Instance.IsConnected);
        Assert.Empty(GooglePlayManager.Instance.shownUI);
        Host.Run(1.05f);
        Assert.Equal(new[] { "Leaderboards" }, GooglePlayManager.Instance.shownUI);
        Assert.Equal(1, PlayerPrefs.GetInt("Connect"));
        Tap(achievements);
        Assert.Equal(new[] { "Leaderboards", "Achievements" }, GooglePlayManager.Instance.shownUI);
    }

    [Fact]
    public void OfflineTheServiceButtonsOnlyShowADialog()
    {
        GameObject google = Stage("Google");
        google.Add<SpriteRenderer>();
        google.Add<GoogleConnect>();
        GameObject boards = Stage("Leaderboards");
        boards.Add<LeaderboardsButton>();
        GameObject achievements = Stage("Achievements");
        achievements.Add<AchievementsButton>();
        foreach (GameObject button in new[] { google, boards, achievements })
        {
            button.Add<BoxCollider2D>();
            button.Add<AudioFromAnim>();
        }
        Open();
        Host.Step();
        // Reachability is cut only after the buttons have woken and stepped once.
        Application.internetReachability = NetworkReachability.NotReachable;
        foreach (GameObject button in new[] { google, boards, achievements })
        {
            // The shown dialogs are cleared before each tap, so the text checked comes from that
            // button alone.
            DeviceDialog.shown.Clear();
            Tap(button);
            Assert.StartsWith("You need to be connected to Inter", Dialog);
        }
        // Waiting 1.1 s, longer than the leaderboard delay above, shows that no connection, pref
        // or UI follows the dialog.
        Host.Run(1.1f);
        Assert.False(GooglePlayConnection.Instance.IsConnected);
        Assert.False(PlayerPrefs.HasKey("Connect"));
        Assert.Empty(GooglePlayManager.Instance.shownUI);
    }

    [Fact]
    public void MoreGamesOpensTheStoreSearch()
    {
        GameObject button = Stage("More Games");
        button.Add<BoxCollider2D>();
        button.Add<AudioFromAnim>();
        button.Add<MoreGamesButton>();
        Open();
        Host.Step();
        Tap(button);
        Assert.Equal(new[] { "market://search?q=PritaVex" }, Application.openedURLs);
    }

    void OpenRestore()
    {
        GameObject button = Stage("Restore");
        button.Add<AudioFromAnim>();
        button.Add<RestorePurchases>();
        Open();
    }

    [Fact]
    public void RestoreLoadsTheCloudSaveIntoCoinsCharactersAndLevels()
    {
        // In this save string, $ separates the coins, the owned characters and the owned levels,
        // and commas separate ids. Here that gives 250 coins, characters 1 and 3, and levels 1 and
        // 2.
        ISN_GameSaves.Instance.SaveGame(System.Text.Encoding.UTF8.GetBytes("250$1,3$1,2"), "KabuSan");
        OpenRestore();
        Assert.Equal(250, Coins);
        Assert.Equal(new[] { 1, 0, 1 }, new[] { 1, 2, 3 }.Select(i => EncryptedPlayerPrefs.GetInt("char" + i)));
        Assert.Equal(new[] { 1, 1, 0 }, new[] { 1, 2, 3 }.Select(i => EncryptedPlayerPrefs.GetInt("level" + i)));
    }

    [Theory]
    [InlineData("250$1$1", "999$1$1", "Duplicates 1")]
    [InlineData(null, null, "Failed: The save holds no data")]
    public void ASaveNameHeldTwiceIsNotLoadedAndAFailedLoadIsLogged(string first, string second, string logged)
    {
        ISN_GameSaves.Instance.SaveGame(first == null ? null : System.Text.Encoding.UTF8.GetBytes(first), "KabuSan");
        if (second != null)
            ISN_GameSaves.Instance.SaveGame(System.Text.Encoding.UTF8.GetBytes(second), "KabuSan");
        OpenRestore();
        Assert.False(EncryptedPlayerPrefs.HasKey("coin_currency_ID"));
        Assert.Contains(logged, Debug.logged);
    }

    [Fact]
    public void MenuArtShowsAnOwnedCharacterAndAnOwnedLevelImage()
    {
        // Seven sprites are named Character 1 to 7, and character 4 is marked as owned.
        Sprite[] characters = Enumerable.Range(1, 7).Select(i => new Sprite { name = "Character " + i }).ToArray();
        EncryptedPlayerPrefs.SetInt("char4", 1);
        // A 2x3 PNG for level 1; level 2 is not owned, so its data is never read.
        byte[] png = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAADCAIAAAA2iEnWAAAAEElEQVR4nGP4z8AARAwoFABE0AX7pM/egAAAAABJRU5ErkJggg==");
        var shown = new System.Collections.Generic.HashSet<string>();
        // Twenty seeds are run, and each restages both scripts and opens them again. The level
        // sprite is always the 2x3 image with width 2 and 250 pixels per unit, so the empty second
        // asset is never used.
        for (int seed = 0; seed < 20; seed++)
        {
            Random.InitState(seed);
            GameObject kabu = Stage("Kabu");
            kabu.Add<SpriteRenderer>();
            kabu.Add<KabuMainMenu>().textures = characters;
            GameObject back = Stage("Background");
            back.Add<SpriteRenderer>();
            back.Add<BackgroundByteReader>().textures = new[] { new TextAsset(png), new TextAsset(new byte[0]) };
            Open();
            shown.Add(kabu.Get<SpriteRenderer>().sprite.name);
            Sprite level = back.Get<SpriteRenderer>().sprite;
            Assert.Equal(new[] { 2, 3 }, new[] { level.texture.width, level.texture.height });
            Assert.Equal(2f, level.rect.width);
            Assert.Equal(250f, level.pixelsPerUnit);
        }
        // Only Character 1 and the owned Character 4 are ever picked, and each is picked at least
        // once across the seeds.
        Assert.Equal(new[] { "Character 1", "Character 4" }, shown.OrderBy(s => s));
    }
}

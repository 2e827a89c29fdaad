/*
 * Tests for the multiplayer scene, plus one test for the native swipe recognizer. BuildMultiplayer
 * stages the menu objects and wires the scene's scripts to one another through their public
 * fields. OpenMultiplayer runs that wiring, opens the scene and steps once. OpenCharacters and
 * EnterLobby then move a test straight to the character-select or lobby state. Each test drives
 * the scene with Tap, Escape and Host.Run, and checks which objects are active, which are tappable
 * and which animations are playing. The staged GameObjects live in instance fields, so each test
 * works on its own freshly built scene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The multiplayer scene (build index 3), and the swipe plug-in.</summary>
public class MultiplayerTests : SceneTest
{
    /// <summary>
    /// Price of each character tile, indexed by id - 1, so character 1 costs 0 and character 7
    /// costs 1000. The tests set Coins just below or exactly at these values to choose between the
    /// store and the buy banner.
    /// </summary>
    static readonly int[] Prices = { 0, 100, 200, 350, 500, 750, 1000 };

    /// <summary>
    /// Filled by BuildMultiplayer (or, for some, by BackToTheModeMenu's own staging). Tests read
    /// them to check state. Each must be assigned before a test reads it.
    /// </summary>
    GameObject modes, hostOrJoin, select, lobby, store, buyBanner, blackFade, gradStore, blackSquare, glow, moreMoney, notMoney, share;
    /// <summary>
    /// Both masks are handed to PlayStrangers and PlayJoin. The path tests check which mask plays
    /// "Grow".
    /// </summary>
    GameObject maskStrangers, maskFriends;
    /// <summary>
    /// Both fields start non-interactable. The tests use their interactable flag as the sign that a
    /// screen has finished opening or has handed its inputs back.
    /// </summary>
    InputField nameField, codeField;

    public MultiplayerTests() : base(3) { }

    /// <summary>
    /// Re-evaluated on each access. Every use of Ready reaches the same staged object, whose
    /// ReadyButton is added in BuildMultiplayer.
    /// </summary>
    GameObject Ready => select.At(14, 0);

    /// <summary>
    /// Maps character id 1..7 to index id - 1, so Tile(1) is At(8, 0) and Tile(7) is At(8, 6).
    /// Passing 0 gives index -1.
    /// </summary>
    GameObject Tile(int id) => select.At(8, id - 1);

    void BuildMultiplayer()
    {
        // The first argument to Stage is the object's name. Objects staged with false are the
        // screens the tests expect to see switched on later: select, lobby, store and moreMoney.
        modes = Stage("Mode Menu");
        hostOrJoin = Stage("Host Or Join");
        select = Stage("Select Characters", false);
        lobby = Stage("Server Connection", false);
        store = Stage("Store", false);
        blackFade = Stage("Black Fade");
        gradStore = Stage("Grad Store");
        blackSquare = Stage("Store Black Square");
        glow = Stage("Glow");
        moreMoney = Stage("More Money", false);
        notMoney = Stage("Not Enough Money");
        share = Stage("Share");
        maskStrangers = Stage("Mask Strangers");
        maskFriends = Stage("Mask Friends");
        GameObject bar = Stage("Internet Bar");
        GameObject friends = Stage("Play Friends");
        nameField = Stage("Name").Add<InputField>();
        codeField = Stage("Code").Add<InputField>();
        // Both inputs start locked. The stranger path is expected to unlock only the name field,
        // and the join path both.
        nameField.interactable = codeField.interactable = false;
        // Only the calls are needed here. Their return values are discarded.
        foreach (GameObject go in new[] { maskStrangers, maskFriends, bar, friends })
            go.At(0);
        glow.Add<SpriteRenderer>().enabled = false;
        notMoney.Add<SpriteRenderer>().enabled = false;
        share.Add<BoxCollider2D>();

        // The mode menu's At(0) gets an enabled collider, so the stranger test can check that it
        // stops being tappable after the tap.
        modes.At(0).Add<BoxCollider2D>();
        modes.At(6);
        // The stranger and join buttons start tappable (true). Every other button on the later
        // screens starts with its collider off until a transition enables it.
        PlayStrangers strangers = Button(modes.At(1, 0), true).Add<PlayStrangers>();
        strangers.internetBar = bar;
        strangers.backButton = modes.At(3);
        strangers.maskStrangers = maskStrangers;
        strangers.maskFriends = maskFriends;
        strangers.playFriends = friends;
        strangers.selectCharacters = select;
        strangers.nameText = nameField;
        PlayJoin join = Button(hostOrJoin.At(1, 0), true).Add<PlayJoin>();
        join.maskStrangers = maskStrangers;
        join.maskFriends = maskFriends;
        join.playHost = hostOrJoin.At(2);
        // The return value is discarded.
        hostOrJoin.At(2, 0);
        join.backButton = hostOrJoin.At(0);
        join.blackBar = bar;
        join.selectCharacters = select;
        join.backButtonPlayerSelect = select.At(2);
        join.readyButton = Ready;
        join.nameText = nameField;
        join.codeNumber = codeField;

        // Each array is passed as the index path to At. The results are unused.
        foreach (int[] path in new[] { new[] { 1, 0 }, new[] { 3, 0 }, new[] { 5, 0 }, new[] { 12, 0 }, new[] { 13, 1, 0 }, new[] { 14, 1 } })
            select.At(path);
        // These character-select children start hidden. The path tests expect 12, 13 (join only)
        // and 14 (the Ready row) to be switched on by the opening animations.
        foreach (int i in new[] { 3, 4, 11, 12, 13, 14 })
            select.At(i).SetActive(false);
        BackSecondMultiplayer selectBack = Button(select.At(2), false).Add<BackSecondMultiplayer>();
        selectBack.blackFade = blackFade;
        selectBack.playStrangers = modes.At(1, 0);
        selectBack.playJoin = hostOrJoin.At(1, 0);
        selectBack.readyButton = Ready;
        selectBack.nameText = nameField;
        selectBack.codeNumber = codeField;
        select.At(9).Add<EasyFontTextMesh>();
        select.At(10).Add<EasyFontTextMesh>();
        // Seven tiles, ids 1 to 7. Each one gets its price from Prices and a fresh seven-entry
        // names array, so tile 3 shows "Name 3" in the name text at At(9).
        for (int id = 1; id <= 7; id++)
        {
            CharacterMultiplayer tile = Button(Tile(id), false).Add<CharacterMultiplayer>();
            tile.selectCharacter = id;
            tile.priceProduct = Prices[id - 1];
            tile.names = Enumerable.Range(1, 7).Select(i => "Name " + i).ToArray();
            tile.storeBlackSquare = blackSquare;
            tile.gradStore = gradStore;
            // Every tile shares the same banner object that is later stored in buyBanner.
            tile.buyBanner = select.At(15);
            tile.backButton = select.At(2);
            tile.shareButton = share;
            tile.readyButton = Ready;
            tile.store = store;
            tile.nameText = nameField;
            tile.codeNumber = codeField;
        }
        // The Ready button is wired to every screen it can lead to: the lobby for enough coins,
        // and the store or moreMoney for too few, depending on startSecondMatch.
        ReadyButton ready = Button(Ready, false).Add<ReadyButton>();
        // A named clip is set on Ready's sound component.
        Ready.Get<AudioFromAnim>().sound = new AudioClip { name = "No" };
        ready.characters = select.At(8);
        ready.blackFade = blackFade;
        ready.serverConnection = lobby;
        ready.backButton = select.At(2);
        ready.shareButton = share;
        ready.glowInferior = glow;
        ready.backgroundNottMoney = notMoney;
        ready.menuGameMode = modes;
        ready.moreMoney = moreMoney;
        ready.nameText = nameField;
        ready.codeNumber = codeField;

        // The banner starts hidden. The loop hides its six price markers, which serve ids 2..7 at
        // index id - 2, so id 2 uses marker 0 and id 7 uses marker 5.
        buyBanner = select.At(15);
        buyBanner.SetActive(false);
        for (int i = 0; i < 6; i++)
            buyBanner.At(3, 0, i).SetActive(false);
        buyBanner.At(3, 7).Add<EasyFontTextMesh>();
        // The No and Yes buttons start tappable because the banner itself is hidden until a locked
        // tile is tapped.
        NoButton no = Button(buyBanner.At(1), true).Add<NoButton>();
        no.gradStore = gradStore;
        no.charactersMultiplayer = select.At(8);
        no.backButton = select.At(2);
        no.shareButton = share;
        no.readyButton = Ready;
        no.nameText = nameField;
        no.codeNumber = codeField;
        Soomla.Store.Example.YesBuyMultiplayer yes = Button(buyBanner.At(2), true).Add<Soomla.Store.Example.YesBuyMultiplayer>();
        yes.storeBlackSquare = blackSquare;
        yes.gradStore = gradStore;
        yes.characters = select.At(8);
        yes.backButton = select.At(2);
        yes.shareButton = share;
        yes.readyButton = Ready;
        yes.nameText = nameField;
        yes.codeNumber = codeField;

        store.At(0);
        StoreBackButton storeBack = Button(store.At(1), false).Add<StoreBackButton>();
        storeBack.storeBlackSquare = blackSquare;
        storeBack.gradStore = gradStore;
        storeBack.characterSelect = select.At(8);
        storeBack.backButton = select.At(2);
        storeBack.shareButton = share;
        storeBack.readyButton = Ready;
        storeBack.nameText = nameField;
        storeBack.codeNumber = codeField;
        // Both colliders on the store's back button are switched off. The store test therefore
        // leaves the store with Escape rather than a tap.
        store.At(1).Get<CircleCollider2D>().enabled = false;
        store.At(1).Get<BoxCollider2D>().enabled = false;

        // Lobby children that the search reveals over time start hidden: among them the countdown
        // at 2, the player row at 6 and the host-only control at 11.
        foreach (int i in new[] { 1, 2, 3, 6, 7, 9, 10, 11 })
            lobby.At(i).SetActive(false);
        lobby.At(5, 0);
        lobby.At(5).SetActive(false);
        lobby.At(11).Add<BoxCollider2D>();
        lobby.At(2).Add<EasyFontTextMesh>();
        TimeLeft timeLeft = lobby.At(2).Add<TimeLeft>();
        // Reuses an Animator already on blackFade when Get returns one; otherwise adds a new one.
        timeLeft.blackFade = blackFade.Get<Animator>() ?? blackFade.Add<Animator>();
        QueuePlayers queue = lobby.At(8).Add<QueuePlayers>();
        // Both Ready references on the queue point at the same ReadyButton.
        queue.readyButton = queue.readyButton2 = ready;
        // Five player icons, numbered 1..5 through player = i + 1. Only icon 0 starts active. Each
        // shares the one TimeLeft, whose count the leave test resets.
        for (int i = 0; i < 5; i++)
        {
            GameObject icon = Button(lobby.At(6, i), false);
            icon.At(0);
            icon.SetActive(i == 0);
            PlayerConnections player = icon.Add<PlayerConnections>();
            player.player = i + 1;
            player.timeLeft = timeLeft;
        }
        BackThirdMultiplayer back = Button(lobby.At(0), false).Add<BackThirdMultiplayer>();
        back.blackFade = blackFade;
        back.selectCharacter = select;
        back.backSelectedButton = select.At(2);
        back.shareButton = share;
        back.readyButton = Ready;
        back.nameText = nameField;
        back.codeNumber = codeField;
    }

    /// <summary>A tappable object with its touch sound; its collider starts on or off.</summary>
    static GameObject Button(GameObject go, bool on)
    {
        go.Add<BoxCollider2D>().enabled = on;
        go.Add<CircleCollider2D>().enabled = false;
        go.Add<AudioFromAnim>();
        return go;
    }

    /// <summary>
    /// The scene must be staged before Open. The extra Step runs one frame so the scene's start-up
    /// state is in place before the first assertion.
    /// </summary>
    void OpenMultiplayer()
    {
        BuildMultiplayer();
        Open();
        Host.Step();
    }

    [Fact]
    public void PlayWithStrangersBringsInCharacterSelectOnTheStrangerPath()
    {
        OpenMultiplayer();
        // After 0.4 seconds, the opening animations are expected on both the stranger button and
        // its mask.
        Host.Run(0.4f);
        Assert.True(modes.Is("Font Fade In", 1, 0) && maskStrangers.Is("Grow", 0));
        Tap(modes.At(1, 0));
        Assert.True(Ready.Get<ReadyButton>().startStranger && select.At(2).Get<BackSecondMultiplayer>().backStranger);
        // Tapping locks both mode-menu taps at once, so a second tap cannot start the transition
        // again.
        Assert.False(modes.At(1, 0).Tappable() || modes.At(0).Tappable());
        // Timeline after the tap: select appears by 0.25 s, the tiles are tappable by 1.45 s and
        // Ready becomes tappable by 2.15 s. Only the name field is unlocked on this path.
        Host.Run(0.25f);
        Assert.True(select.activeSelf && select.Is("Grow", 1, 0));
        Host.Run(1.2f);
        Assert.True(Tile(7).Tappable() && select.At(12).activeSelf && select.Is("Grow", 9));
        Assert.False(modes.At(2).activeSelf || modes.At(6).activeSelf || Ready.Tappable());
        Host.Run(0.7f);
        Assert.True(select.At(14).activeSelf && select.Is("Grow", 14, 1));
        Assert.True(Ready.Tappable() && select.At(2).Tappable() && nameField.interactable);
        Assert.False(modes.activeSelf || codeField.interactable);
    }

    [Fact]
    public void JoinBringsInCharacterSelectWithTheCodeFieldOnTheJoinPath()
    {
        OpenMultiplayer();
        Assert.True(hostOrJoin.Is("Font Fade In", 1, 0) && maskFriends.Is("Grow", 0) && hostOrJoin.At(1, 0).Tappable());
        Tap(hostOrJoin.At(1, 0));
        Assert.True(Ready.Get<ReadyButton>().startJoin && select.At(2).Get<BackSecondMultiplayer>().backJoin);
        Assert.False(Ready.Get<ReadyButton>().startStranger || hostOrJoin.At(1, 0).Tappable());
        // The host-or-join screen is still active at 1.55 s after the tap and gone by 1.65 s. By
        // then, the join path has unlocked both inputs and shown the code row at 13.
        Host.Run(1.55f);
        Assert.True(hostOrJoin.activeSelf);
        Host.Run(0.1f);
        Assert.False(hostOrJoin.activeSelf);
        Assert.True(select.At(2).Tappable() && nameField.interactable && codeField.interactable);
        Assert.True(select.At(14).activeSelf && select.Is("Grow", 14, 1) && Ready.Tappable());
        Assert.True(select.At(13).activeSelf && select.Is("Grow", 13, 1, 0) && Tile(1).Tappable());
    }

    /// <summary>
    /// Skips the opening animations. It activates character select and directly enables the
    /// colliders and inputs that those animations would enable.
    /// </summary>
    void OpenCharacters()
    {
        OpenMultiplayer();
        select.SetActive(true);
        foreach (GameObject go in Enumerable.Range(1, 7).Select(Tile).Concat(new[] { select.At(2), share, Ready }))
            go.Get<BoxCollider2D>().enabled = true;
        nameField.interactable = codeField.interactable = true;
    }

    [Fact]
    public void TheSavedCharacterIsMarkedAndAnOwnedTapSelectsIt()
    {
        // Marks character 3 as owned and selected before the scene opens, so the tiles read these
        // saved values when they start.
        EncryptedPlayerPrefs.SetInt("char3", 1);
        PlayerPrefs.SetInt("PlayerSelected", 3);
        OpenCharacters();
        Assert.True(Tile(3).Is("Selected") && Tile(3).Get<CharacterMultiplayer>().selected && Tile(3).Is("Unlocked"));
        Assert.False(Tile(4).Is("Unlocked"));
        Assert.Equal("Name 3", select.At(9).Text());
        Assert.Equal("Power-up description of character 3 (placeholder text)", select.At(10).Text());
        // Tile 1 costs 0, so it counts as owned: tapping it changes PlayerPrefs straight away and
        // moves the Selected state from tile 3 to tile 1.
        Tap(Tile(1));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerSelected"));
        Assert.True(Tile(1).Is("Selected"));
        Assert.False(Tile(3).Is("Selected"));
        Tap(Tile(3));
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerSelected"));
        Assert.False(Tile(1).Is("Selected"));
        Assert.Equal(LocalizationText.GetText("PowerUpDescription3"), select.At(10).Text());
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(7)]
    public void ALockedTileOpensTheBuyBannerFromItsPriceElseTheStore(int id)
    {
        // One coin short of the price opens the store. For id 3 that means 199 coins against a
        // price of 200, and the banner, tiles, Ready and name field must all stay locked.
        Coins = Prices[id - 1] - 1;
        OpenCharacters();
        Tap(Tile(id));
        Assert.True(store.activeSelf && store.At(1).Tappable() && store.Is("Grow", 0));
        Assert.False(buyBanner.activeSelf || Tile(1).Tappable() || Ready.Tappable() || nameField.interactable);

        // The second part reopens the tile by hand, because the first tap disabled its collider.
        Coins = Prices[id - 1];
        store.SetActive(false);
        Tile(id).Get<BoxCollider2D>().enabled = true;
        Tap(Tile(id));
        // With exactly 200 coins for id 3, the banner shows marker id - 2 = 1 and the text "200".
        // Its Yes button carries id 3, and no coins are taken at this point.
        Assert.True(buyBanner.activeSelf && buyBanner.Is("Grow") && buyBanner.At(3, 0, id - 2).activeSelf);
        Assert.Equal(Prices[id - 1].ToString(), buyBanner.At(3, 7).Text());
        Assert.Equal(id, buyBanner.At(2).Get<Soomla.Store.Example.YesBuyMultiplayer>().id);
        Assert.Equal(Prices[id - 1], Coins);
    }

    [Fact]
    public void YesAppliesTheChoiceAndNoOrTheStoresBackGiveTheInputsBack()
    {
        // 250 coins covers tile 3 (200) and tile 2 (100) but not tile 7 (1000), so one run
        // exercises Yes, No and the store.
        Coins = 250;
        OpenCharacters();
        Tap(Tile(3));
        Tap(buyBanner.At(2));
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerSelected"));
        Assert.True(Tile(3).Is("Selected") && Tile(3).Is("Unlocked"));
        Assert.Equal("Name 3", select.At(9).Text());
        Assert.True(Tile(5).Tappable() && Ready.Tappable() && codeField.interactable);
        // Marker 1 belongs to id 3, and it is switched off once Yes is tapped.
        Assert.False(buyBanner.At(3, 0, 1).activeSelf);
        Host.Run(0.55f);
        Assert.False(buyBanner.activeSelf);

        Tap(Tile(2));
        // No leaves PlayerPrefs at 3. After 0.3 seconds the banner is hidden and the tiles, Share
        // and name field are usable again.
        Tap(buyBanner.At(1));
        Assert.False(buyBanner.Is("Grow") || Tile(5).Tappable());
        Host.Run(0.3f);
        Assert.False(buyBanner.activeSelf);
        Assert.True(Tile(5).Tappable() && share.Tappable() && nameField.interactable);
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerSelected"));

        // Tile 7 costs more than the balance, so the store opens. Escape then closes it the way
        // its disabled back button would.
        Tap(Tile(7));
        Escape();
        Assert.False(store.At(1).Tappable() || store.Is("Grow", 1));
        Host.Run(0.55f);
        Assert.False(store.activeSelf);
        Assert.True(Tile(7).Tappable() && Ready.Tappable() && codeField.interactable);
        // The expected balance is unchanged over the whole sequence.
        Assert.Equal(250, Coins);
    }

    [Fact]
    public void ReadyOnTheStrangerPathFadesIntoTheSearch()
    {
        // Exactly 10 coins lets Ready proceed. The under-ten test uses 9 to cover the other
        // branch.
        Coins = 10;
        OpenCharacters();
        select.At(14).SetActive(true);
        // startHost is set as well, but only backStranger is expected on the lobby's back button.
        Ready.Get<ReadyButton>().startStranger = Ready.Get<ReadyButton>().startHost = true;
        Tap(Ready);
        Assert.True(blackFade.Is("Fade"));
        Assert.False(Ready.Tappable() || share.Tappable() || select.At(2).Tappable() || nameField.interactable);
        // Timeline: the fade starts on the tap, select is locked down by 0.55 s, the lobby is up
        // with the fade finished by 1.05 s, and its back button is tappable by 1.3 s.
        Host.Run(0.55f);
        Assert.False(Tile(1).Tappable() || select.At(4).activeSelf || select.Is("Grow", 2));
        Host.Run(0.5f);
        Assert.True(lobby.activeSelf && lobby.At(5).activeSelf && lobby.At(0).Get<BackThirdMultiplayer>().backStranger);
        Assert.False(lobby.At(0).Get<BackThirdMultiplayer>().backHost || blackFade.Is("Fade"));
        Host.Run(0.25f);
        Assert.True(lobby.At(0).Tappable() && lobby.Is("Grow", 0) && lobby.Is("Font Fade In", 8));
        Assert.False(select.At(14).activeSelf);
        // The expected balance after Ready is still 10.
        Assert.Equal(10, Coins);
    }

    [Theory]
    [InlineData(false, false, true, false)]
    [InlineData(false, false, false, true)]
    [InlineData(true, true, false, false)]
    [InlineData(true, false, true, false)]
    [InlineData(true, false, false, true)]
    public void HostAndJoinPathsAndSecondMatchesReachTheLobby(bool second, bool stranger, bool host, bool join)
    {
        Coins = 50;
        OpenCharacters();
        select.At(14).SetActive(true);
        ReadyButton ready = Ready.Get<ReadyButton>();
        ready.startSecondMatch = second;
        ready.startStranger = stranger;
        ready.startHost = host;
        // A host also sets startJoin, yet the lobby's back button is expected to record backJoin
        // only when join is true. For example, row (false, false, true, false) expects backHost
        // alone, plus the host-only control at lobby.At(11) shown and tappable.
        ready.startJoin = join || host;
        Tap(Ready);
        Host.Run(1.3f);
        BackThirdMultiplayer back = lobby.At(0).Get<BackThirdMultiplayer>();
        Assert.True(lobby.activeSelf);
        Assert.Equal(new[] { stranger, host, join }, new[] { back.backStranger, back.backHost, back.backJoin });
        Assert.Equal(host, lobby.At(11).activeSelf && lobby.At(11).Tappable());
        Assert.Equal(second, glow.Get<SpriteRenderer>().enabled);
        // Equivalent to second == select.At(14).activeSelf: the Ready row is expected to stay
        // visible only on a second match.
        Assert.Equal(!second, !select.At(14).activeSelf);
        // Character select is expected to stay active only on a first match on the stranger or
        // host path.
        Assert.Equal(second || join, !select.activeSelf);
        Assert.False(blackFade.Is("Fade"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void UnderTenCoinsNoTransitionStartsAndNothingIsTaken(bool second)
    {
        // 9 coins is one below the 10 that the previous tests use.
        Coins = 9;
        OpenCharacters();
        select.At(14).SetActive(true);
        ReadyButton ready = Ready.Get<ReadyButton>();
        ready.startStranger = true;
        ready.startSecondMatch = second;
        Tap(Ready);
        // On a first match the store opens at once. On a second match, moreMoney and its
        // background appear by 0.25 s, and by 2.85 s the game returns to the mode menu.
        Assert.Equal(!second, store.activeSelf);
        Host.Run(0.25f);
        Assert.Equal(second, moreMoney.activeSelf && notMoney.Get<SpriteRenderer>().enabled);
        Host.Run(2.6f);
        Assert.False(lobby.activeSelf);
        Assert.Equal(second, modes.activeSelf && !select.activeSelf);
        Assert.False(moreMoney.activeSelf || blackFade.Is("Fade"));
        Assert.Equal(9, Coins);
    }

    [Fact]
    public void ReadyHostFades()
    {
        GameObject group = Stage("Host Group");
        group.At(0).Add<BoxCollider2D>();
        // Stages its own small group instead of the full scene. The button starts tappable, and a
        // Fade Animator is created for it.
        Button(group.At(1), true).Add<ReadyHost>().blackFade = Stage("Fade").Add<Animator>();
        Open();
        Tap(group.At(1));
        // After the tap, the Ready button itself stays tappable, and its sibling At(0) is expected
        // to be locked.
        Assert.True(GameObject.Find("Fade").Is("Fade") && group.At(1).Tappable());
        Assert.False(group.At(0).Tappable());
    }

    /// <summary>
    /// Takes the stranger path from character select with exactly enough coins and waits 1.3 s,
    /// which puts the test in the lobby with the search running.
    /// </summary>
    void EnterLobby()
    {
        Coins = 10;
        OpenCharacters();
        select.At(14).SetActive(true);
        Ready.Get<ReadyButton>().startStranger = true;
        Tap(Ready);
        Host.Run(1.3f);
    }

    [Fact]
    public void TheSearchShowsTheLobbyAfterThreeSecondsAndItsCountdownFades()
    {
        EnterLobby();
        Assert.False(lobby.At(2).activeSelf || lobby.At(6).activeSelf);
        // At 2.8 s into the search nothing new is shown. By 3.9 s, the countdown reads "20", the
        // player row is visible and the back button is tappable.
        Host.Run(2.8f);
        Assert.False(lobby.At(0).Tappable() || lobby.Is("Font Fade In", 8));
        Host.Run(1.1f);
        Assert.True(lobby.At(2).activeSelf && lobby.At(6).activeSelf && lobby.Is("Grow", 10) && lobby.At(0).Tappable());
        Assert.False(lobby.At(8).activeSelf);
        Assert.Equal("20", lobby.At(2).Text());
        // 0.35 s later a second icon enters. After 20 more seconds the count reads "1", and 0.5 s
        // after that it reads "0" and the fade starts.
        Host.Run(0.35f);
        Assert.True(lobby.At(6, 1).activeSelf && lobby.Is("Enter", 6, 1, 0));
        Host.Run(20f);
        Assert.Equal("1", lobby.At(2).Text());
        Assert.False(blackFade.Is("Fade"));
        Host.Run(0.5f);
        Assert.Equal("0", lobby.At(2).Text());
        Assert.True(blackFade.Is("Fade"));
        Assert.False(lobby.At(0).Tappable());
    }

    [Theory]
    [InlineData(2, new[] { 1.35f, 2.25f })]
    [InlineData(3, new[] { 0.9f, 1.8f, 2.7f })]
    [InlineData(4, new[] { 0.45f, 1.35f, 2.25f, 3.15f })]
    [InlineData(5, new[] { 0f, 0.9f, 1.8f, 2.7f, 3.6f })]
    public void TheLobbyRowSettlesAtItsLayoutAsPlayersComeAndGo(int players, float[] layout)
    {
        OpenMultiplayer();
        lobby.SetActive(true);
        lobby.At(2).SetActive(true);
        lobby.At(6).SetActive(true);
        Host.Run(0.35f);
        // Icons 0 and 1 are not switched on here; the search timeline is expected to show them.
        // Each further icon is activated 0.5 s after the last.
        for (int i = 2; i < players; i++)
        {
            lobby.At(6, i).SetActive(true);
            Host.Run(0.5f);
        }
        Host.Run(1f);
        // Positions are rounded to three decimals so that they can be compared exactly with the
        // expected floats.
        Assert.Equal(layout, Enumerable.Range(0, players).Select(i => (float)Math.Round(lobby.At(6, i).transform.localPosition.x, 3)));
        // After 1 s with no changes, icon 0 must have no pending "Rearrangement" call.
        Assert.False(lobby.At(6, 0).Get<PlayerConnections>().IsInvoking("Rearrangement"));
        if (players < 5)
            return;

        // With the countdown at 7, icon 1 leaves. Within 1.5 s the last icon plays "Leave" and
        // hides, the four remaining icons settle at the four-player layout and the countdown is
        // raised to between 17 and 20.
        lobby.At(2).Get<TimeLeft>().count = 7;
        lobby.At(6, 1).Get<PlayerConnections>().leave = true;
        Host.Step();
        Assert.True(lobby.Is("Leave", 6, 4, 0));
        Host.Run(1.5f);
        Assert.Equal(new[] { 0.45f, 1.35f, 2.25f, 3.15f }, Enumerable.Range(0, 4).Select(i => (float)Math.Round(lobby.At(6, i).transform.localPosition.x, 3)));
        Assert.False(lobby.At(6, 4).activeSelf);
        // Icons 1..4 are expected to keep the numbers i + 1 from BuildMultiplayer.
        Assert.Equal(new[] { 2, 3, 4, 5 }, Enumerable.Range(1, 4).Select(i => lobby.At(6, i).Get<PlayerConnections>().player));
        Assert.InRange(lobby.At(2).Get<TimeLeft>().count, 17, 20);
    }

    [Fact]
    public void BackFromTheLobbyReturnsToCharacterSelectOnThePathTaken()
    {
        EnterLobby();
        // Waits 4.5 s so that the lobby's countdown and player row are showing before Back is
        // tapped.
        Host.Run(4.5f);
        Tap(lobby.At(0));
        Assert.False(lobby.At(0).Tappable() || lobby.At(0).Get<BackThirdMultiplayer>().backStranger);
        Assert.True(blackFade.Is("Fade") && select.At(2).Get<BackSecondMultiplayer>().backStranger);
        // By 0.45 s the countdown is reset to "20" and the row is hidden. By 0.85 s select is back
        // and the fade has ended. By 2.95 s the lobby is gone and Ready and the name field are
        // usable.
        Host.Run(0.45f);
        Assert.Equal("20", lobby.At(2).Text());
        Assert.False(lobby.At(2).activeSelf || lobby.At(6).activeSelf || lobby.At(6, 1).activeSelf);
        Host.Run(0.4f);
        Assert.True(select.activeSelf && select.Is("Grow", 7));
        Assert.False(blackFade.Is("Fade"));
        Host.Run(2.1f);
        Assert.False(lobby.activeSelf);
        Assert.True(select.At(14).activeSelf && Ready.Tappable() && select.At(2).Tappable() && nameField.interactable);
        // With the lobby inactive, the countdown must stay at "20" even after 20 seconds.
        Host.Run(20f);
        Assert.Equal("20", lobby.At(2).Text());
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void BackOnTheHostOrJoinPathMarksThatPathAgain(bool host, bool join)
    {
        OpenMultiplayer();
        lobby.SetActive(true);
        BackThirdMultiplayer back = lobby.At(0).Get<BackThirdMultiplayer>();
        // The flags are set directly to mimic a lobby entered on the host or join path.
        back.backHost = host;
        back.backJoin = join;
        lobby.At(0).Get<BoxCollider2D>().enabled = true;
        Tap(lobby.At(0));
        Assert.Equal(host, Ready.Get<ReadyButton>().startHost);
        Assert.Equal(join, Ready.Get<ReadyButton>().startJoin);
        Assert.Equal(new[] { host, join }, new[] { select.At(2).Get<BackSecondMultiplayer>().backHost, select.At(2).Get<BackSecondMultiplayer>().backJoin });
        Host.Run(2.9f);
        Assert.False(lobby.activeSelf);
        Assert.True(select.activeSelf && select.At(14).activeSelf && Ready.Tappable());
        Assert.Equal(host, select.At(4).activeSelf);
        // On the host path, At(4) of select is shown and lobby.At(10) is moved to y = -3.23;
        // otherwise it stays at 0.
        Assert.Equal(host ? -3.23f : 0f, lobby.At(10).transform.localPosition.y);
    }

    /// <summary>A later choice after a return runs its own path: Ready leads to the lobby on it.</summary>
    void AssertReadyReachesTheLobbyOn(GameObject choice, bool stranger)
    {
        // Ten coins is the least that lets Ready lead to the lobby.
        Coins = 10;
        Tap(choice);
        Host.Run(2.2f);
        Assert.True(select.activeSelf && Ready.Tappable() && select.At(2).Tappable());
        // A join-path choice shows the code row and unlocks the code field. A stranger choice does
        // neither.
        Assert.Equal(!stranger, select.At(13).activeSelf && codeField.interactable);
        Tap(Ready);
        Host.Run(1.3f);
        BackThirdMultiplayer back = lobby.At(0).Get<BackThirdMultiplayer>();
        Assert.True(lobby.activeSelf);
        Assert.Equal(new[] { stranger, !stranger }, new[] { back.backStranger, back.backJoin });
    }

    [Fact]
    public void BackFromCharacterSelectOnTheStrangerPathReturnsToTheModeScreen()
    {
        OpenMultiplayer();
        // Hides the host-or-join screen so that only the stranger path is in play. It is shown
        // again at the end to reuse the join path after the return.
        hostOrJoin.SetActive(false);
        Tap(modes.At(1, 0));
        Host.Run(2.2f);
        Tap(select.At(2));
        Assert.True(blackFade.Is("Fade"));
        // Back clears both path flags so that a later choice starts clean, as
        // AssertReadyReachesTheLobbyOn then checks.
        Assert.False(select.At(2).Tappable() || select.At(2).Get<BackSecondMultiplayer>().backStranger || Ready.Get<ReadyButton>().startStranger);
        Host.Run(0.55f);
        Assert.False(blackFade.Is("Fade") || select.activeSelf || Ready.Tappable() || nameField.interactable);
        Assert.True(modes.activeSelf && modes.At(2).activeSelf && modes.At(6).activeSelf && maskStrangers.activeSelf && maskFriends.activeSelf);
        Assert.True(maskStrangers.Is("Grow", 0) && modes.Is("Font Fade In", 1, 0) && modes.At(1, 0).Tappable() && modes.At(0).Tappable());

        hostOrJoin.SetActive(true);
        AssertReadyReachesTheLobbyOn(hostOrJoin.At(1, 0), false);
    }

    [Fact]
    public void BackFromCharacterSelectOnTheJoinPathReturnsToTheHostOrJoinScreen()
    {
        OpenMultiplayer();
        Tap(hostOrJoin.At(1, 0));
        Host.Run(1.7f);
        Tap(select.At(2));
        Assert.False(select.At(2).Get<BackSecondMultiplayer>().backJoin || Ready.Get<ReadyButton>().startJoin);
        Host.Run(0.55f);
        // Returning from the join path also hides the code row and locks the code field.
        Assert.False(select.activeSelf || select.At(13).activeSelf || codeField.interactable);
        Assert.True(hostOrJoin.activeSelf && hostOrJoin.At(1, 0).Tappable() && hostOrJoin.Is("Font Fade In", 2, 0) && hostOrJoin.Is("Grow", 0));

        AssertReadyReachesTheLobbyOn(modes.At(1, 0), true);
    }

    [Fact]
    public void BackToTheModeMenu()
    {
        // Stages the host-or-join screen alone. The mode menu starts inactive so the test can see
        // the back button switch it on.
        GameObject menu = Stage("Host Or Join");
        GameObject back = Button(menu.At(0, 0), true);
        BackUltimateMultiplayer script = back.Add<BackUltimateMultiplayer>();
        GameObject fade = Stage("Fade");
        script.blackFade = fade.Add<Animator>();
        script.glowInferior = Stage("Glow");
        script.glowInferior.Add<SpriteRenderer>().enabled = false;
        script.menuGameMode = Stage("Mode Menu", false);
        Open();
        Tap(back);
        Assert.True(fade.Is("Fade"));
        Assert.False(back.Tappable());
        // The tapped button's scale is expected to stay at one.
        Assert.Equal(Vector3.one, back.transform.localScale);
        Host.Run(0.55f);
        Assert.False(fade.Is("Fade"));
        Assert.True(script.glowInferior.Get<SpriteRenderer>().enabled && script.menuGameMode.activeSelf);
        Assert.False(menu.activeSelf);
    }

    [Fact]
    public void TheNativeSwipeMessageRaisesOnSwipeAndTheRecognizerSurvivesSceneLoads()
    {
        ISN_GestureRecognizer recognizer = ISN_GestureRecognizer.Instance;
        var swipes = new System.Collections.Generic.List<ISN_SwipeDirection>();
        recognizer.OnSwipe += swipes.Add;
        // The recognizer parses the message argument. The test expects "2" to give Up and null to
        // give Left, and a non-numeric string to throw FormatException.
        recognizer.gameObject.SendMessage("OnSwipeAction", "2");
        recognizer.gameObject.SendMessage("OnSwipeAction", null);
        Assert.Equal(new[] { ISN_SwipeDirection.Up, ISN_SwipeDirection.Left }, swipes);
        Assert.Throws<FormatException>(() => recognizer.gameObject.SendMessage("OnSwipeAction", "left"));
        // Loads scene 1 and steps a frame. The singleton must then be the same instance, and
        // Unity's overloaded != must show the object was not destroyed by the load.
        SceneManager.LoadScene(1);
        Host.Step();
        Assert.Same(recognizer, ISN_GestureRecognizer.Instance);
        Assert.True(recognizer != null);
    }
}

/*
 * Builds the single-player menu hierarchy in the scene of build index 1 and drives it the way a
 * player would, with taps, Escape, timed runs and directly fired animation events. The tests then
 * check active state, animator parameters, enabled colliders, coins and saved prefs. BuildMenus
 * stages each root and wires component fields by child paths. OpenMenus stages the store assets
 * first, then the menus, then wakes them with Open and runs one frame. The price tables are shared
 * by setup and assertions, so a price change moves both together. Each test starts from a fresh
 * engine through the base constructor.
 */
using System.Linq;
using Soomla.Store.Example;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The single player menus (build index 1).</summary>
public class SinglePlayerTests : SceneTest
{
    /// <summary>
    /// Indexed by id - 1, so character 1 costs 0. The theory sets coins to price - 1 and then to
    /// price, e.g. id 4 gives 349 and then 350. The values reach each tile as strings through
    /// pricesCharacter.
    /// </summary>
    static readonly int[] CharacterPrices = { 0, 100, 200, 350, 500, 750, 1000 };
    /// <summary>
    /// Indexed by id - 1 and written into each level's child 5 text. Level 2 costs 100, so 150
    /// coins leave 50 in the level purchase test.
    /// </summary>
    static readonly int[] LevelPrices = { 0, 100, 200, 350, 500, 700 };

    /// <summary>
    /// Assigned only by BuildMenus, so they stay null in tests that stage their own objects instead
    /// of calling OpenMenus.
    /// </summary>
    GameObject mainMenu, selectMode, characterSelect, levelSelect, lore, dialog, store, gradStore, blackSquare, fadeOverBanner, coinBar, maskParent, fade;
    /// <summary>
    /// Seven named clips, where index id - 1 is the voice the tests expect after tapping character
    /// id, e.g. tile 4 plays voices[3] on the camera's second audio source.
    /// </summary>
    readonly AudioClip[] voices = Enumerable.Range(1, 7).Select(i => new AudioClip { name = "Voice " + i }).ToArray();

    /// <summary>
    /// Build index 1 is the single player menu scene.
    /// </summary>
    public SinglePlayerTests() : base(1) { }

    /// <summary>Tile of character id: row 1 holds 1 and 2, row 2 holds 3 to 5, row 3 holds 6 and 7.</summary>
    GameObject Tile(int id) => id <= 2 ? characterSelect.At(1, id - 1) : id <= 5 ? characterSelect.At(2, id - 3) : characterSelect.At(3, id - 6);

    /// <summary>
    /// Stages every menu root; Open later wakes them in this order. Roots passed false start
    /// inactive and are shown by the menus themselves. Calls to At whose result is discarded only
    /// create the child at that path, so the components find it once woken.
    /// </summary>
    void BuildMenus()
    {
        mainMenu = Stage("Main Menu", false);
        selectMode = Stage("Select Mode");
        characterSelect = Stage("Character Select");
        levelSelect = Stage("Level Select");
        lore = Stage("Lore", false);
        dialog = Stage("Purchase Dialog", false);
        store = Stage("Store", false);
        gradStore = Stage("Grad Store", false);
        blackSquare = Stage("Store Black Square");
        fadeOverBanner = Stage("Fade Over Banner");
        coinBar = Stage("Coin Bar", false);
        maskParent = Stage("Mask Parent", false);
        fade = Stage("Black Fade");
        // This collider is what Tappable reads for the coin bar, so tests read it as the bar being
        // open to input.
        coinBar.Add<BoxCollider2D>();
        coinBar.At(2);
        coinBar.Add<AudioFromAnim>();
        CoinBarMainMenu bar = coinBar.Add<CoinBarMainMenu>();
        bar.storeBanner = store.At(0);
        bar.gradStore = gradStore;
        bar.characterSelect = characterSelect;
        bar.storeBlackSquare = blackSquare;
        bar.levelSelect = levelSelect;
        bar.fadeOverBanner = fadeOverBanner;
        // The store back button starts with its collider off. The coin bar test expects it to
        // become tappable only about 0.55 seconds after the store opens.
        store.At(1).Add<CircleCollider2D>().enabled = false;
        store.At(1).Add<AudioFromAnim>();
        StoreBackButton storeBack = store.At(1).Add<StoreBackButton>();
        storeBack.storeBanner = store.At(0);
        storeBack.storeBlackSquare = blackSquare;
        storeBack.characterSelect = characterSelect;
        storeBack.levelSelect = levelSelect;
        storeBack.backCharacter = characterSelect.At(0);
        storeBack.backLevel = levelSelect.At(0);
        storeBack.gradStore = gradStore;
        storeBack.coinBar = coinBar;
        storeBack.loreComponents = lore;
        storeBack.fadeOverBanner = fadeOverBanner;
        // Creates the mask parent's nested children at 0/0 and 1/0 before Open.
        maskParent.At(0, 0);
        maskParent.At(1, 0);

        // Each of children 2, 5 and 6 gets a child 0. The first test sets and checks the Grow bool
        // on 2/0.
        foreach (int i in new[] { 2, 5, 6 })
            selectMode.At(i, 0);
        // Child 0 is the back button to the main menu and child 3 is the single player button.
        selectMode.At(0).Add<CircleCollider2D>();
        selectMode.At(0).Add<AudioFromAnim>();
        selectMode.At(0).Add<SelectModeBack>().mainMenu = mainMenu;
        selectMode.At(3).Add<BoxCollider2D>();
        selectMode.At(3).Add<AudioFromAnim>();
        GotoSinglePlayer single = selectMode.At(3).Add<GotoSinglePlayer>();
        single.characterSelect = characterSelect;
        single.maskParent = maskParent;
        single.coinBar = coinBar;

        characterSelect.At(4, 0);
        // A single array shared by the coin bar, every tile, the info button and the lore buy
        // button. It holds the back button, the info button and the coin bar, which the tests
        // expect to switch together.
        GameObject[] blockers = { characterSelect.At(0), characterSelect.At(6), coinBar };
        bar.disableColliders = blockers;
        // Tile maps id to row and column, e.g. id 4 goes to row 2, column 1.
        for (int id = 1; id <= 7; id++)
        {
            GameObject tile = Tile(id);
            tile.Add<BoxCollider2D>();
            // Creates tile children 3, 5, 6 and 7. The ownership test expects 3 and 7 hidden on an
            // owned tile, and 3 (tile 2) and 5 (tile 7) shown on locked ones.
            foreach (int child in new[] { 3, 5, 6, 7 })
                tile.At(child);
            // Child 1 holds the CameraMove; the tests expect it shown after the tile is selected
            // and hidden again once level select opens.
            CameraMove move = tile.At(1).Add<CameraMove>();
            move.mainCamera = camera.Get<Camera>();
            CharacterButton button = tile.Add<CharacterButton>();
            button.id = id;
            button.mainCamera = camera;
            button.characterVoices = voices;
            button.characterSelect = characterSelect;
            button.storeBanner = store.At(0);
            button.storeBlackSquare = blackSquare;
            button.product = dialog.At(3);
            button.gradStore = gradStore;
            button.coinBar = coinBar;
            button.loreComponents = lore;
            button.disableColliders = blockers;
            // Every tile gets the same seven names and descriptions, and the lore shows entry id -
            // 1, e.g. "Name 5" for tile 5.
            button.names = Enumerable.Range(1, 7).Select(i => "Name " + i).ToArray();
            button.descriptions = Enumerable.Range(1, 7).Select(i => "Description " + i).ToArray();
            button.pricesCharacter = CharacterPrices.Select(p => p.ToString()).ToArray();
            // One preview prefab per character. Opening the lore places an instance under lore
            // 0/0, which the tests expect to be named from "Character_" plus the id.
            Host.RegisterPrefab("Prefabs/Gameplay/Characters/CharacterBuy/Character_" + id, Preview(id));
        }
        // The back and info buttons start without a live collider. Entering character select is
        // expected to enable both.
        characterSelect.At(0).Add<CircleCollider2D>().enabled = false;
        characterSelect.At(0).Add<AudioFromAnim>();
        CharacterSelectBackButton back = characterSelect.At(0).Add<CharacterSelectBackButton>();
        back.selectMode = selectMode;
        back.characterSelect = characterSelect;
        back.coinBar = coinBar;
        back.store = store;
        back.loreComponents = lore;
        back.parentMask = maskParent;
        characterSelect.At(6).Add<CircleCollider2D>().enabled = false;
        InfoCharacter info = characterSelect.At(6).Add<InfoCharacter>();
        info.loreComponents = lore;
        info.characterSelect = characterSelect;
        info.storeBlackSquare = blackSquare;
        info.disableColliders = blockers;
        // CharacterSelect sits on the root, whose Animator "enter" integer the tests read: 2 on
        // entry, 1 when leaving back, 0 on moving on to levels.
        CharacterSelect select = characterSelect.Add<CharacterSelect>();
        select.levelSelect = levelSelect;
        select.coinBar = coinBar;

        // Creates lore children 0/i. Children 1, 2 and 3/0 carry name, description and price text,
        // 8 and 9 are the arrows, and 10 is buy.
        foreach (int i in new[] { 1, 2, 3, 4, 8, 9, 10 })
            lore.At(0, i);
        lore.At(0, 0);
        lore.At(0, 1).Add<EasyFontTextMesh>();
        lore.At(0, 2).Add<EasyFontTextMesh>();
        lore.At(0, 3, 0).Add<EasyFontTextMesh>();
        for (int i = 8; i <= 10; i++)
        {
            lore.At(0, i).Add<BoxCollider2D>();
            lore.At(0, i).Add<AudioFromAnim>();
        }
        // Child 8 steps left and 9 steps right. From character 2, left gives 1 and then wraps to
        // 7, and right from 7 wraps back to 1.
        for (int i = 8; i <= 9; i++)
        {
            ArrowLoreButton arrow = lore.At(0, i).Add<ArrowLoreButton>();
            arrow.right = i == 9;
            arrow.characterButton = Tile(1);
            arrow.product = dialog.At(3);
        }
        LoreBuyButton buy = lore.At(0, 10).Add<LoreBuyButton>();
        buy.characterSelect = characterSelect;
        buy.product = dialog.At(3);
        buy.gradStore = gradStore;
        buy.storeBanner = store.At(0);
        buy.storeBlackSquare = blackSquare;
        buy.coinBar = coinBar;
        buy.backStore = store.At(1);
        // Adding the Animator here hands the component to the field before Open. Open adds an
        // Animator only where none exists, so this stays the only one.
        buy.fadeOverBanner = fadeOverBanner.Add<Animator>();
        buy.disableColliders = blockers;
        // Range(2, 6) yields ids 2 to 7, so the buy button gets the six tiles other than character
        // 1.
        buy.characters = Enumerable.Range(2, 6).Select(Tile).ToArray();
        lore.At(1).Add<CircleCollider2D>();
        lore.At(1).Add<AudioFromAnim>();
        LoreBackButton loreBack = lore.At(1).Add<LoreBackButton>();
        loreBack.characterSelect = characterSelect;
        loreBack.backCharacter = characterSelect.At(0);
        loreBack.coinBar = coinBar;
        loreBack.store = store;
        // Same pattern as fadeOverBanner: the field gets this Animator, and Open leaves it in
        // place.
        loreBack.storeBlackSquare = blackSquare.Add<Animator>();

        // Six entries under dialog 3/0. The character purchase test expects 3/0/1 shown while its
        // dialog is open and hidden afterwards.
        for (int i = 0; i < 6; i++)
            dialog.At(3, 0, i);
        // Child 3/6 is the price text and 3/7 the sprite, which the level purchase test expects to
        // carry the level's image.
        dialog.At(3, 6).Add<EasyFontTextMesh>();
        dialog.At(3, 7).Add<SpriteRenderer>();
        dialog.At(1).Add<BoxCollider2D>();
        dialog.At(1).Add<AudioFromAnim>();
        // Child 1 is No and child 2 is Yes; both share dialog 3 as their product panel.
        NoButton no = dialog.At(1).Add<NoButton>();
        no.storeBlackSquare = blackSquare;
        no.product = dialog.At(3);
        no.levelSelect = levelSelect;
        no.loreComponents = lore;
        no.backButtonLevel = levelSelect.At(0);
        no.backButtonCharacter = characterSelect.At(0);
        no.gradStore = gradStore;
        no.coinBar = coinBar;
        dialog.At(2).Add<BoxCollider2D>();
        dialog.At(2).Add<AudioFromAnim>();
        dialog.At(2).Add<CameraMove>().mainCamera = camera.Get<Camera>();
        YesButton yes = dialog.At(2).Add<YesButton>();
        yes.product = dialog.At(3);
        yes.storeBlackSquare = blackSquare;
        yes.levelSelect = levelSelect;
        yes.characterSelect = characterSelect;
        yes.loreComponents = lore;
        yes.gradStore = gradStore;
        yes.coinBar = coinBar;

        // Level select's 7/0 carries the Grow bool and child 0 is the back button.
        levelSelect.At(7, 0);
        levelSelect.At(0).Add<CircleCollider2D>();
        // Level ids 1 to 6 sit at children 1 to 6. The tests expect children 2 and 6 hidden on
        // owned levels, child 2 shown on locked ones, and child 1 shown once selected.
        for (int id = 1; id <= 6; id++)
        {
            GameObject level = levelSelect.At(id);
            level.Add<BoxCollider2D>();
            level.Add<AudioFromAnim>();
            foreach (int child in new[] { 1, 2, 4, 6 })
                level.At(child);
            level.At(5).Add<EasyFontTextMesh>().Text = LevelPrices[id - 1].ToString();
            LevelButton button = level.Add<LevelButton>();
            button.id = id;
            button.storeBanner = store.At(0);
            button.storeBlackSquare = blackSquare;
            button.backButtonLevel = levelSelect.At(0);
            button.product = dialog.At(3);
            button.coinBar = coinBar;
            button.gradStore = gradStore;
            // Five sprites for the purchasable levels 2 to 6; buying level 2 is expected to show
            // the one named "Level 2".
            button.levels = Enumerable.Range(2, 5).Select(i => new Sprite { name = "Level " + i }).ToArray();
        }
        LevelSelectBackButton levelBack = levelSelect.At(0).Add<LevelSelectBackButton>();
        levelBack.levelSelect = levelSelect;
        levelBack.mainCamera = camera;
        levelBack.coinBar = coinBar;
        levelBack.store = store;
        levelBack.sound = new AudioClip();
        LevelSelect levels = levelSelect.Add<LevelSelect>();
        levels.characterSelect = characterSelect;
        levels.fade = fade;
        levels.coinBar = coinBar;
    }

    /// <summary>The lore panel's preview prefab: a root whose child 0 carries the animator.</summary>
    static GameObject Preview(int id)
    {
        // Prefabs are not staged, so Open never reaches them; the preview's Animator is added here
        // by hand.
        var prefab = new GameObject("Character_" + id);
        // The lore tests read "Unlocked" or "Selected" from this child 0 animator on the placed
        // instance.
        Host.Child(prefab, 0).AddComponent<Animator>();
        Host.Child(prefab, 0, 0);
        return prefab;
    }

    /// <summary>
    /// StoreAssets opens the tagged store object with its IAPManager first, so it exists when the
    /// menus wake. The final Step runs one frame after waking.
    /// </summary>
    void OpenMenus()
    {
        StoreAssets();
        BuildMenus();
        Open();
        Host.Step();
    }

    /// <summary>Mode select leads to character select; the way in arms the screen.</summary>
    void EnterCharacterSelect()
    {
        // After the tap, 0.15 seconds lets the entry finish. The first test shows that by then
        // character select is active, its "enter" is 2 and the back, info and coin bar colliders
        // are live.
        Tap(selectMode.At(3));
        Host.Run(0.15f);
    }

    /// <summary>
    /// Covers both exits from mode select (Escape and the back button) and the way into character
    /// select.
    /// </summary>
    [Fact]
    public void ModeSelectLeadsToCharacterSelectAndBackLeadsToTheMainMenu()
    {
        OpenMenus();
        Assert.False(characterSelect.activeSelf || levelSelect.activeSelf);
        // Grow is set by hand so that Escape clearing it can be seen.
        selectMode.Anim(2, 0).SetBool("Grow", true);
        Escape();
        Host.Run(0.15f);
        Assert.False(selectMode.Is("Grow", 2, 0));
        // The main menu shows 0.45 seconds after Escape in all, and mode select is then hidden.
        Host.Run(0.3f);
        Assert.True(mainMenu.activeSelf);
        Assert.False(selectMode.activeSelf);
        selectMode.SetActive(true);
        Tap(selectMode.At(0));
        // A second tap in the same frame finds no live collider, so the back button takes only one
        // tap.
        Assert.False(Host.Tap(selectMode.At(0)));
        Host.Run(0.45f);
        Assert.False(selectMode.activeSelf);

        selectMode.SetActive(true);
        selectMode.At(3).Get<BoxCollider2D>().enabled = true;
        Tap(selectMode.At(3));
        // Tapping single player disables its own collider straight away.
        Assert.False(selectMode.At(3).Tappable());
        Host.Run(0.15f);
        Assert.False(selectMode.activeSelf);
        Assert.True(characterSelect.activeSelf && maskParent.activeSelf && coinBar.activeSelf);
        Assert.Equal(2, characterSelect.Anim().GetInteger("enter"));
        Assert.True(characterSelect.Is("Grow", 4, 0) && coinBar.Is("Enter"));
        Assert.True(coinBar.Get<CoinBarMainMenu>().character);
        Assert.True(characterSelect.At(0).Tappable() && characterSelect.At(6).Tappable() && coinBar.Tappable());
    }

    /// <summary>
    /// Each animation event component is staged alone and triggered with Host.Fire, so no animation
    /// clip has to run.
    /// </summary>
    [Fact]
    public void EntranceAnimationEventsDoWhatTheirNamesSay()
    {
        GameObject forestParent = Stage("Forest Parent");
        GameObject cave = Stage("Cave Parent").At(0);
        GameObject square = Stage("Black Square");
        GameObject sword = Stage("Sword");
        GameObject masks = Stage("Masks");
        GameObject stain = Stage("Stain");
        GameObject chars = Stage("Characters", false);
        // For each path, the grandchild is shown and its tile-level parent gets a collider. After
        // DisableParent the test expects 2/1/1 hidden and 2/1 no longer tappable, while the others
        // stay.
        foreach (int[] path in new[] { new[] { 1, 0, 1 }, new[] { 1, 1, 1 }, new[] { 2, 0, 1 }, new[] { 2, 1, 1 }, new[] { 2, 2, 1 }, new[] { 3, 0, 1 }, new[] { 3, 1, 1 } })
        {
            chars.At(path).SetActive(true);
            chars.At(path[0], path[1]).Add<BoxCollider2D>();
        }
        // Child 4 carries the Grow bool checked after DisableParent.
        chars.At(4);
        GameObject[] buttons = { Stage("Button A"), Stage("Button B") };
        ForestAnimationEvent forest = forestParent.At(0).Add<ForestAnimationEvent>();
        forest.buttons = buttons;
        forest.characterSelect = chars;
        forest.character = true;
        cave.Add<CaveButtonAnimationEvent>().blackSquare = square;
        sword.Add<SwordButtonAnimationEvent>().buttons = buttons;
        MaskEvent first = masks.At(0).Add<MaskEvent>();
        first.start = true;
        first.nextMask = masks.At(1, 0);
        masks.At(1).SetActive(false);
        MaskEvent last = masks.At(1, 0).Add<MaskEvent>();
        last.disableParent = true;
        last.stain = stain;
        Open();
        Host.Step();

        // Each ChangeAnimationBool call moves on one button: the first sets Enter on A only, the
        // second on B.
        Host.Fire(forestParent.At(0), "ChangeAnimationBool");
        Assert.True(buttons[0].Is("Enter") && !buttons[1].Is("Enter"));
        Host.Fire(forestParent.At(0), "ChangeAnimationBool");
        Assert.True(buttons[1].Is("Enter"));
        Host.Fire(forestParent.At(0), "DisableParent");
        Assert.False(forestParent.activeSelf);
        Assert.True(chars.activeSelf && chars.Is("Enter", 1) && chars.Anim(1).GetCurrentAnimatorStateInfo(0).IsName("Stay In"));
        Assert.False(chars.At(2, 1, 1).activeSelf || chars.At(2, 1).Tappable());
        Assert.True(chars.Is("Fall", 2, 1) && chars.Is("Fall", 1, 0) && chars.Is("Grow", 4));
        Assert.False(chars.Is("Fall", 1, 1));

        Host.Fire(cave, "DisableParent");
        Assert.True(square.Is("Fade"));
        // Two calls give both buttons Fall, the same one-button-per-call stepping as the forest
        // event.
        Host.Fire(sword, "ChangeFallAnimation");
        Host.Fire(sword, "ChangeFallAnimation");
        Assert.True(buttons[0].Is("Fall") && buttons[1].Is("Fall"));

        // The start mask grows on waking, before any event fires.
        Assert.True(masks.Is("Grow", 0));
        Host.Fire(masks.At(0), "NextMask");
        Assert.True(masks.At(1).activeSelf && masks.Is("Grow", 1, 0));
        // DisableMask on the first mask shows the stain; on the last mask (disableParent) it hides
        // the stain and its parent.
        Host.Fire(masks.At(0), "DisableMask");
        Assert.True(stain.activeSelf);
        Host.Fire(masks.At(1, 0), "DisableMask");
        Assert.False(stain.activeSelf || masks.At(1).activeSelf);
    }

    [Fact]
    public void CharacterSelectShowsOwnershipSelectsOwnedAndOpensLoreForLocked()
    {
        // Set before OpenMenus so the tiles read ownership when they wake.
        EncryptedPlayerPrefs.SetInt("char4", 1);
        OpenMenus();
        Assert.False(Tile(4).At(3).activeSelf || Tile(4).At(7).activeSelf);
        Assert.True(Tile(2).At(3).activeSelf && Tile(7).At(5).activeSelf);
        EnterCharacterSelect();

        Tap(Tile(4));
        Assert.Equal(4, Singleton<CharacterSingleton>.Instance.character.selected);
        Assert.True(Tile(4).At(1).activeSelf);
        Assert.False(characterSelect.Is("Grow", 4, 0) || coinBar.Get<CoinBarMainMenu>().character);
        // Sound(1) is the camera's second AudioSource; selecting character 4 is expected to play
        // voices[3].
        Assert.Equal(voices[3], Sound(1).oneShots.Last().clip);
        Host.Run(0.35f);
        Assert.Equal(0, characterSelect.Anim().GetInteger("enter"));
        // The event that opens level select is fired directly instead of waiting out the
        // animation.
        Host.Fire(characterSelect, "LevelSelectEnable");
        Assert.True(levelSelect.activeSelf && levelSelect.Is("Grow", 7, 0));
        Assert.Equal(2, levelSelect.Anim().GetInteger("enter"));
        Assert.False(Tile(4).At(1).activeSelf);

        // Tile 5 is locked, so the tap opens the lore with price 500, which is CharacterPrices[4],
        // and leaves character 4 selected.
        Tap(Tile(5));
        Assert.Equal(4, Singleton<CharacterSingleton>.Instance.character.selected);
        Assert.True(lore.activeSelf && lore.Is("Grow", 0) && lore.At(0, 10).activeSelf && lore.At(0, 4).activeSelf);
        Assert.Equal("Name 5", lore.At(0, 1).Text());
        Assert.Equal("500", lore.At(0, 3, 0).Text());
        Assert.Equal(5, lore.At(0, 9).Get<ArrowLoreButton>().idCharacter);
        Assert.Equal(5, lore.At(0, 10).Get<LoreBuyButton>().idCharacter);
        Assert.StartsWith("Character_5", lore.At(0, 0, 0).name);
        Assert.True(lore.At(0, 0, 0).Is("Unlocked", 0));
        // With the lore open, the character select animator and the shared blockers are expected
        // to be switched off.
        Assert.False(characterSelect.Get<Animator>().enabled || characterSelect.At(0).Tappable() || coinBar.Tappable());
        Assert.True(lore.At(1).Tappable() && lore.At(0, 8).Tappable());
        Assert.Equal(voices[4], Sound(1).oneShots.Last().clip);
    }

    /// <summary>
    /// No ownership pref is written, yet tile 1 still selects.
    /// </summary>
    [Fact]
    public void CharacterOneIsAlwaysOwnedAndBackOrEscapeReturnsToModeSelect()
    {
        OpenMenus();
        EnterCharacterSelect();
        Tap(Tile(1));
        Assert.Equal(1, Singleton<CharacterSingleton>.Instance.character.selected);
        Assert.False(coinBar.Tappable());
        // The info collider is switched on by hand before Escape.
        characterSelect.At(6).Get<CircleCollider2D>().enabled = true;

        Escape();
        Assert.False(characterSelect.At(0).Tappable());
        // Leaving back sets "enter" to 1 at once. Mode select controls come back after 0.45
        // seconds and character select hides 0.3 seconds later.
        Assert.Equal(1, characterSelect.Anim().GetInteger("enter"));
        Assert.True(selectMode.activeSelf);
        Host.Run(0.45f);
        Assert.True(selectMode.At(0).Tappable() && selectMode.At(3).Tappable() && selectMode.Is("Grow", 0));
        Assert.False(maskParent.activeSelf);
        Host.Run(0.3f);
        Assert.False(characterSelect.activeSelf);
    }

    [Fact]
    public void InfoOpensTheLoreAtCharacterOneWithoutBuyControls()
    {
        OpenMenus();
        EnterCharacterSelect();
        Tap(characterSelect.At(6));
        Assert.True(lore.activeSelf);
        Assert.Equal("Name 1", lore.At(0, 1).Text());
        Assert.Equal("Description 1", lore.At(0, 2).Text());
        // Opened through Info, the lore hides the buy button, the price (0/3) and 0/4.
        Assert.False(lore.At(0, 10).activeSelf || lore.At(0, 3).activeSelf || lore.At(0, 4).activeSelf);
        Assert.True(lore.At(0, 0, 0).Is("Selected", 0));
        Assert.False(characterSelect.At(6).Tappable() || characterSelect.At(0).Tappable());

        // A locked tile opened after Info shows the price again.
        Escape();
        Host.Run(0.35f);
        Tap(Tile(5));
        Assert.True(lore.At(0, 3).activeSelf && lore.At(0, 4).activeSelf && lore.At(0, 10).activeSelf);
    }

    [Fact]
    public void LoreArrowsStepWithWrapAndBackClosesThePanel()
    {
        // Character 7 is owned, so stepping onto it hides the buy button.
        EncryptedPlayerPrefs.SetInt("char7", 1);
        OpenMenus();
        EnterCharacterSelect();
        Tap(Tile(2));
        Tap(lore.At(0, 8));
        Assert.Equal("Name 1", lore.At(0, 1).Text());
        Assert.False(lore.At(0, 10).activeSelf);
        Tap(lore.At(0, 8));
        Assert.Equal("Name 7", lore.At(0, 1).Text());
        // Stepping onto 7 still writes its price, 1000, into the dialog's price text.
        Assert.Equal("1000", dialog.At(3, 6).Text());
        Assert.False(lore.At(0, 10).activeSelf);
        Assert.Equal(7, lore.At(0, 10).Get<LoreBuyButton>().idCharacter);
        Tap(lore.At(0, 9));
        Assert.Equal("Name 1", lore.At(0, 1).Text());
        Tap(lore.At(0, 9));
        Assert.Equal("Description 2", lore.At(0, 2).Text());
        Assert.Equal("100", lore.At(0, 3, 0).Text());
        Assert.True(lore.At(0, 10).activeSelf && lore.At(0, 3).activeSelf);
        // One frame lets the replaced preview's Destroy take effect before the children are
        // counted, since Unity destroys objects at the end of the frame.
        Host.Step();
        Assert.Equal(1, lore.At(0, 0).transform.childCount);
        Assert.StartsWith("Character_2", lore.At(0, 0, 0).name);

        Escape();
        Assert.False(lore.Is("Grow", 0));
        Host.Run(0.35f);
        Assert.False(lore.activeSelf);
        // Closing the lore is expected to remove the preview and give back the blockers and the
        // character animator.
        Assert.Equal(0, lore.At(0, 0).transform.childCount);
        Assert.True(characterSelect.At(0).Tappable() && characterSelect.At(6).Tappable() && coinBar.Tappable());
        Assert.True(characterSelect.Get<Animator>().enabled);
    }

    [Fact]
    public void BuyingACharacterTakesItsPriceAndUnlocksItsTile()
    {
        // Character 3 costs 200, so 260 coins leave 60 after Yes.
        Coins = 260;
        OpenMenus();
        EnterCharacterSelect();
        Tap(Tile(3));
        Tap(lore.At(0, 10));
        Assert.True(dialog.activeSelf && dialog.Is("Grow") && dialog.At(3, 0, 1).activeSelf && gradStore.activeSelf);
        Assert.Equal(3, dialog.At(2).Get<YesButton>().id);
        Assert.False(coinBar.Tappable());

        Tap(dialog.At(2));
        Assert.Equal(60, Coins);
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("char3"));
        // Buying is also expected to report full progress on the matching achievement.
        Assert.Equal(100f, UM_GameServiceManager.Instance.GetAchievementProgress("Character_3"));
        Assert.False(Tile(3).At(3).activeSelf || Tile(3).At(7).activeSelf);
        Assert.False(lore.activeSelf);
        Assert.True(coinBar.Tappable() && characterSelect.At(6).Tappable());
        Host.Run(0.3f);
        Assert.False(dialog.activeSelf || gradStore.activeSelf || dialog.At(3, 0, 1).activeSelf);
        Tap(Tile(3));
        Assert.Equal(3, Singleton<CharacterSingleton>.Instance.character.selected);
    }

    [Fact]
    public void NoClosesThePurchaseDialogAndGivesTheLoreControlsBack()
    {
        Coins = 100;
        OpenMenus();
        EnterCharacterSelect();
        Tap(Tile(2));
        Tap(lore.At(0, 10));
        // The arrow's collider is switched off here so that No restoring it can be seen.
        lore.At(0, 8).Get<BoxCollider2D>().enabled = false;
        Tap(dialog.At(1));
        Assert.False(dialog.Is("Grow"));
        Host.Run(0.3f);
        Assert.False(dialog.activeSelf || gradStore.activeSelf);
        Assert.True(lore.At(0, 8).Tappable() && lore.At(1).Tappable() && coinBar.Tappable());
        // No leaves coins and ownership unchanged.
        Assert.Equal(100, Coins);
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("char2"));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(7)]
    public void CharacterPricesOneCoinShortOpensTheStoreAndTheExactPriceBuys(int id)
    {
        // With id 5: price 500, so the first buy tap with 499 coins opens the store instead of the
        // dialog and keeps all 499.
        int price = CharacterPrices[id - 1];
        Coins = price - 1;
        OpenMenus();
        EnterCharacterSelect();
        Tap(Tile(id));
        Tap(lore.At(0, 10));
        Assert.False(dialog.activeSelf);
        Assert.True(store.activeSelf && store.At(0).Is("Grow") && store.At(1).Tappable());
        Host.Run(0.3f);
        Assert.True(store.Is("Grow", 1));
        Assert.Equal(price - 1, Coins);

        // Coins set to the exact price while the lore stays open. Yes then leaves 0 and writes the
        // char pref.
        Coins = price;
        Tap(lore.At(0, 10));
        Assert.True(dialog.activeSelf);
        Tap(dialog.At(2));
        Assert.Equal(0, Coins);
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("char" + id));
    }

    [Fact]
    public void LevelsSelectOwnedAndBuyLockedWithCoins()
    {
        // Level 3 owned, 150 coins. Buying level 2 at 100 leaves 50.
        EncryptedPlayerPrefs.SetInt("level3", 1);
        Coins = 150;
        OpenMenus();
        Assert.False(levelSelect.At(3, 2).activeSelf || levelSelect.At(3, 6).activeSelf);
        Assert.True(levelSelect.At(2, 2).activeSelf);
        levelSelect.SetActive(true);
        Host.Step();

        Tap(levelSelect.At(3));
        Assert.Equal(3, Singleton<LevelSingleton>.Instance.level.selected);
        Assert.True(levelSelect.At(3, 1).activeSelf);
        // Selecting an owned level sets the level select "enter" integer to 1.
        Assert.Equal(1, levelSelect.Anim().GetInteger("enter"));

        Tap(levelSelect.At(2));
        Assert.True(dialog.activeSelf && dialog.At(3, 7).activeSelf);
        Assert.Equal("Level 2", dialog.At(3, 7).Get<SpriteRenderer>().sprite.name);
        Assert.Equal("100", dialog.At(3, 6).Text());
        Assert.False(levelSelect.At(4).Tappable() || levelSelect.At(0).Tappable());
        Tap(dialog.At(2));
        Assert.Equal(50, Coins);
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("level2"));
        Assert.False(levelSelect.At(2, 2).activeSelf || levelSelect.At(2, 6).activeSelf);
        Host.Run(0.3f);
        Assert.True(levelSelect.At(4).Tappable() && levelSelect.At(0).Tappable());
        Assert.False(dialog.activeSelf);

        Tap(levelSelect.At(1));
        Assert.Equal(1, Singleton<LevelSingleton>.Instance.level.selected);
        // Firing the events directly: LoadLevel starts the fade, and EnableCharacterSelection
        // swaps back to character select with the coin bar live.
        Host.Fire(levelSelect, "LoadLevel");
        Assert.True(fade.Is("Fade"));
        Host.Fire(levelSelect, "EnableCharacterSelection");
        Assert.False(levelSelect.activeSelf);
        Assert.True(characterSelect.activeSelf && coinBar.Get<CoinBarMainMenu>().character && coinBar.Tappable());
    }

    [Fact]
    public void LevelBackLeavesByTapOrEscapeOnlyWhileNoOverlayIsOpen()
    {
        OpenMenus();
        levelSelect.SetActive(true);
        levelSelect.At(7, 0).Anim().SetBool("Grow", true);
        // With the coin bar collider off, Escape is expected to change nothing, so that collider
        // acts as the sign that no overlay is open.
        coinBar.Get<BoxCollider2D>().enabled = false;
        Escape();
        Assert.True(levelSelect.Is("Grow", 7, 0));
        coinBar.Get<BoxCollider2D>().enabled = true;
        Escape();
        Assert.False(levelSelect.Is("Grow", 7, 0) || coinBar.Tappable());
        Assert.Equal(0, levelSelect.Anim().GetInteger("enter"));
        // "enter" is put back to 2 so the back button tap resetting it to 0 can be seen.
        levelSelect.Anim().SetInteger("enter", 2);
        Tap(levelSelect.At(0));
        Assert.Equal(0, levelSelect.Anim().GetInteger("enter"));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    public void LevelPricesOneCoinShortOpensTheStoreAndTheExactPriceBuys(int id)
    {
        // With id 3: price 200, so 199 coins open the store and the exact 200 buys, leaving 0.
        int price = LevelPrices[id - 1];
        Coins = price - 1;
        OpenMenus();
        levelSelect.SetActive(true);
        Host.Step();
        Tap(levelSelect.At(id));
        Assert.False(dialog.activeSelf);
        Assert.True(store.activeSelf && store.At(0).Is("Grow") && store.At(1).Tappable());
        Assert.Equal(price - 1, Coins);

        Coins = price;
        // The level's collider is switched on by hand before the second tap.
        levelSelect.At(id).Get<BoxCollider2D>().enabled = true;
        Tap(levelSelect.At(id));
        Assert.True(dialog.activeSelf);
        Tap(dialog.At(2));
        Assert.Equal(0, Coins);
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("level" + id));
    }

    [Fact]
    public void HowToPlayPicksTheFirstCharacterAndLevelAndAsksForTheTutorial()
    {
        // Non-default choices first, so the reset to 1 can be seen.
        Singleton<CharacterSingleton>.Instance.character.selected = 5;
        Singleton<LevelSingleton>.Instance.level.selected = 4;
        GameObject fadeObject = Stage("Fade");
        GameObject button = Stage("How To Play");
        button.Add<BoxCollider2D>();
        button.Add<HowToPlay>().fade = fadeObject.Add<Animator>();
        Open();
        Host.Step();
        Tap(button);
        Assert.Equal(1, Singleton<CharacterSingleton>.Instance.character.selected);
        Assert.Equal(1, Singleton<LevelSingleton>.Instance.level.selected);
        // The default of 1 means a 0 can only come from a stored value.
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));
        Assert.True(fadeObject.Is("Fade"));
    }

    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 3)]
    public void TheFadesEndLoadsTheGameOrMultiplayerAndKeepsTheChoice(bool multiplayer, int scene)
    {
        Singleton<CharacterSingleton>.Instance.character.selected = 4;
        GameObject blackFade = Stage("Black Fade");
        blackFade.Add<GoToGame>();
        GameObject button = Stage("Multiplayer");
        button.Add<BoxCollider2D>();
        button.Add<AudioFromAnim>();
        button.Add<GotoMultiplayer>().blackFade = blackFade;
        Open();
        Host.Step();
        if (multiplayer)
        {
            Tap(button);
            Assert.True(blackFade.Is("Fade"));
            Assert.False(button.Tappable());
        }
        Host.Fire(blackFade, "LoadGame");
        Host.Step();
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        // Unity's overloaded equality reports a destroyed object as null, so this checks that the
        // fade did not survive the scene load.
        Assert.False(blackFade != null);
        // The selected character is expected to survive the scene change.
        Assert.Equal(4, Singleton<CharacterSingleton>.Instance.character.selected);
    }

    [Fact]
    public void TheCoinBarOpensTheStoreOverCharactersAndItsBackButtonGivesThemBack()
    {
        OpenMenus();
        EnterCharacterSelect();
        Tap(coinBar);
        Assert.False(coinBar.Tappable() || characterSelect.At(0).Tappable() || characterSelect.Get<Animator>().enabled);
        // Opening the store from the coin bar is expected to start the banner, gradient, fade-over
        // and black square together.
        Assert.True(store.activeSelf && gradStore.activeSelf && store.At(0).Is("Grow") && fadeOverBanner.Is("Fade In") && blackSquare.Is("Fade In"));
        Host.Run(0.35f);
        Assert.True(store.Is("Grow", 1));
        // The store back button stays untappable until about 0.55 seconds after the tap.
        Assert.False(store.At(1).Tappable());
        Host.Run(0.2f);
        Assert.True(store.At(1).Tappable());

        Tap(store.At(1));
        // Back reverses the opening animations at once, and the panels hide after a further 0.4
        // seconds.
        Assert.False(store.At(1).Tappable() || store.Is("Grow", 1) || gradStore.Is("Fade In") || fadeOverBanner.Is("Fade In"));
        Assert.True(characterSelect.At(0).Tappable() && characterSelect.At(6).Tappable() && characterSelect.Get<Animator>().enabled);
        Host.Run(0.2f);
        Assert.False(store.At(0).Is("Grow"));
        Host.Run(0.2f);
        Assert.False(store.activeSelf || gradStore.activeSelf);
        Assert.True(coinBar.Tappable());
    }

    [Fact]
    public void OverLevelsTheStoreLocksTheLevelsAndEscapeGivesThemBack()
    {
        OpenMenus();
        levelSelect.SetActive(true);
        coinBar.SetActive(true);
        Tap(coinBar);
        // Over level select, the store is expected to lock the back button at once and the level
        // tiles within 0.2 seconds.
        Assert.False(levelSelect.At(0).Tappable() || levelSelect.Get<Animator>().enabled);
        Host.Run(0.2f);
        Assert.False(levelSelect.At(3).Tappable());
        Host.Run(0.2f);
        Escape();
        Assert.True(levelSelect.Get<Animator>().enabled);
        Assert.False(blackSquare.Is("Fade In") || store.At(1).Tappable());
        Host.Run(0.4f);
        Assert.False(store.activeSelf);
        Assert.True(levelSelect.At(0).Tappable() && levelSelect.At(3).Tappable() && coinBar.Tappable());
        // A second Escape, with the store closed, is expected to leave the level select animator
        // on.
        Escape();
        Assert.True(levelSelect.Get<Animator>().enabled);
    }

    [Fact]
    public void TheStoreOpenedFromTheLoreGivesTheLoreButtonsBack()
    {
        OpenMenus();
        EnterCharacterSelect();
        Tap(Tile(6));
        Tap(lore.At(0, 10));
        // Both lore colliders are switched off by hand so that Escape from the store restoring
        // them can be seen, while character select's back button stays locked.
        lore.At(0, 8).Get<BoxCollider2D>().enabled = false;
        lore.At(1).Get<CircleCollider2D>().enabled = false;
        Escape();
        Assert.True(lore.At(0, 8).Tappable() && lore.At(1).Tappable());
        Assert.False(characterSelect.At(0).Tappable());
    }
}

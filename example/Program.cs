// The start: does the engine's part for the main menu. It lays out the objects the menu scripts
// reach by child index (the menu, the mode screen, the settings screen with its music buttons),
// adds the real components, runs frames, taps Play, goes back, opens settings, taps Music Off,
// and prints what the scripts changed.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

static class Program
{
    static GameObject camera;

    static void Main()
    {
        // Build index 1 is the scene that GoToMenuOrGame loads for the menu, and one step runs
        // before anything is staged.
        SceneManager.LoadScene(1);
        Host.Step();

        camera = Host.Stage("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<AudioSource>();
        var mixer = new AudioMixer { name = "Mixer" };

        GameObject mainMenu = Host.Stage("Main Menu");
        // Animated adds an Animator only when none exists, so later calls on these same children
        // through Button or the foreach loops never add a second one.
        for (int i = 0; i < 12; i++)
            Animated(Host.Child(mainMenu, i));
        // Report reads the Animator on 7/0 and the text mesh on 4/0/0, so those grandchildren must
        // exist before the first Report.
        foreach (int i in new[] { 4, 7, 10, 11 })
            Animated(Host.Child(mainMenu, i, 0));
        Host.Child(mainMenu, 4, 0, 0).AddComponent<EasyFontTextMesh>();
        // The first four menu children become buttons; child 0 later takes PlayButton and child 1
        // SettingsButton.
        for (int i = 0; i < 4; i++)
            Button(Host.Child(mainMenu, i)).AddComponent<CircleCollider2D>();

        GameObject selectMode = Host.Stage("Select Mode");
        // The mode screen and settings start inactive, and Report prints activeInHierarchy to show
        // which screen each tap opened.
        selectMode.SetActive(false);
        for (int i = 0; i < 7; i++)
            Animated(Host.Child(selectMode, i));
        foreach (int i in new[] { 2, 5, 6 })
            Animated(Host.Child(selectMode, i, 0));
        Host.Child(selectMode, 0).AddComponent<CircleCollider2D>().enabled = false;
        Host.Child(selectMode, 3).AddComponent<BoxCollider2D>().enabled = false;
        GameObject back = Button(Host.Child(selectMode, 1));
        back.AddComponent<CircleCollider2D>();
        back.AddComponent<SelectModeBack>().mainMenu = mainMenu;

        GameObject settings = Host.Stage("Settings");
        settings.SetActive(false);
        for (int i = 0; i < 15; i++)
            Animated(Host.Child(settings, i));
        Animated(Host.Child(settings, 14, 0));
        foreach (int i in new[] { 3, 4, 6, 7 })
        {
            Button(Host.Child(settings, i)).AddComponent<BoxCollider2D>();
            Host.Child(settings, i).AddComponent<EasyFontTextMesh>();
        }
        Host.Child(settings, 3).AddComponent<OnMusicButton>().audioMixer = mixer;
        Host.Child(settings, 4).AddComponent<OffMusicButton>().audioMixer = mixer;
        Host.Child(settings, 6).AddComponent<OnSFXButton>().audioMixer = mixer;
        Host.Child(settings, 7).AddComponent<OffSFXButton>().audioMixer = mixer;
        // Button returns the object it was given, so the chain adds SettingsBackButton to child 13
        // itself.
        SettingsBackButton settingsBack = Button(Host.Child(settings, 13)).AddComponent<SettingsBackButton>();
        Host.Child(settings, 13).AddComponent<CircleCollider2D>();
        settingsBack.mainMenu = mainMenu;
        settingsBack.settingsMenu = settings;

        GameObject logo = Animated(Host.Stage("Logo"));
        logo.AddComponent<SpriteRenderer>();
        CameraMove cameraMove = logo.AddComponent<CameraMove>();
        cameraMove.mainCamera = camera.GetComponent<Camera>();
        cameraMove.isLogo = true;
        cameraMove.audioMixer = mixer;

        PlayButton play = Host.Child(mainMenu, 0).AddComponent<PlayButton>();
        play.mainMenu = mainMenu;
        play.selectMode = selectMode;
        // Animated also returns its object, so the background is staged, animated and assigned in
        // one step.
        play.background = Animated(Host.Stage("Background"));
        play.logo = logo;
        play.quitGame = Host.Stage("Quit Game");
        play.quitGame.SetActive(false);
        SettingsButton settingsButton = Host.Child(mainMenu, 1).AddComponent<SettingsButton>();
        settingsButton.mainMenu = mainMenu;
        settingsButton.settingsMenu = settings;
        settingsButton.mainCamera = camera;

        Host.Open(camera, mainMenu, selectMode, settings, logo, play.background, play.quitGame);
        Host.Run(1f);
        Report("The menu entered", mainMenu, selectMode, settings, mixer);

        Host.Tap(Host.Child(mainMenu, 0));
        Host.Run(1f);
        Report("Tapped Play", mainMenu, selectMode, settings, mixer);
        Console.WriteLine("  camera back at " + camera.transform.localPosition + " after the shake");

        Host.Tap(back);
        Host.Run(1f);
        Host.Tap(Host.Child(mainMenu, 1));
        Host.Run(1f);
        Report("Went back and opened settings", mainMenu, selectMode, settings, mixer);

        // Only one step runs after Music Off, unlike the earlier taps, and the report then reads
        // the stored pref and the mixer snapshot.
        Host.Tap(Host.Child(settings, 4));
        Host.Step();
        Report("Tapped Music Off", mainMenu, selectMode, settings, mixer);
        Console.WriteLine("  Music Off tappable again: " + Host.Child(settings, 4).GetComponent<BoxCollider2D>().enabled
            + ", Music On tappable: " + Host.Child(settings, 3).GetComponent<BoxCollider2D>().enabled);
    }

    static GameObject Animated(GameObject go)
    {
        if (go.GetComponent<Animator>() == null)
            go.AddComponent<Animator>();
        return go;
    }

    /// <summary>
    /// Requires camera to be set, and every button gets an Animator first through Animated.
    /// </summary>
    static GameObject Button(GameObject go)
    {
        Animated(go).AddComponent<AudioFromAnim>().mainCamera = camera;
        return go;
    }

    /// <summary>
    /// PlayerPrefs.GetInt reads 0 for a missing "Music" key, and a null mixer snapshot prints as an
    /// empty name, since string concatenation treats null as empty.
    /// </summary>
    static void Report(string step, GameObject mainMenu, GameObject selectMode, GameObject settings, AudioMixer mixer)
    {
        Console.WriteLine(step + ":");
        Console.WriteLine("  shown: main menu " + mainMenu.activeInHierarchy + ", mode screen " + selectMode.activeInHierarchy
            + ", settings " + settings.activeInHierarchy);
        Console.WriteLine("  menu entered (7/0 \"enter\"): " + Host.Child(mainMenu, 7, 0).GetComponent<Animator>().GetBool("enter")
            + ", high score label: \"" + Host.Child(mainMenu, 4, 0, 0).GetComponent<EasyFontTextMesh>().Text + "\"");
        Console.WriteLine("  Music pref: " + PlayerPrefs.GetInt("Music") + ", mixer snapshot: " + mixer.currentSnapshot?.name);
    }
}

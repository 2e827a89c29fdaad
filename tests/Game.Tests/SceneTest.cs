using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test, in the scene of the given build index, with a main camera that
/// has five audio sources. Scenes are laid out with Stage and At (child by index, made where
/// missing) and woken together with Open, which gives every staged object an Animator and points
/// every AudioFromAnim at the camera, as the scenes' data does.
/// </summary>
public abstract class SceneTest
{
    protected readonly GameObject camera;
    private readonly List<GameObject> staged = new List<GameObject>();

    protected SceneTest(int buildIndex)
    {
        Host.Reset();
        IAPManager.m_StoreController = null;
        IAPManager.Instance = null;
        SceneManager.LoadScene(buildIndex);
        Host.Step();
        camera = Host.Stage("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        for (int i = 0; i < 5; i++)
            camera.AddComponent<AudioSource>();
        staged.Add(camera);
        Open();
    }

    protected GameObject Stage(string name, bool active = true)
    {
        GameObject go = Host.Stage(name);
        go.SetActive(active);
        staged.Add(go);
        return go;
    }

    /// <summary>Wakes everything staged since the last Open, in the order it was staged.</summary>
    protected void Open()
    {
        GameObject[] roots = staged.ToArray();
        staged.Clear();
        foreach (GameObject root in roots)
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t.GetComponent<Animator>() == null)
                    t.gameObject.AddComponent<Animator>();
                foreach (AudioFromAnim audio in t.GetComponents<AudioFromAnim>())
                    audio.mainCamera = audio.mainCamera ?? camera;
            }
        Host.Open(roots);
    }

    /// <summary>The store object the purchase screens find by tag.</summary>
    protected GameObject StoreAssets()
    {
        GameObject store = Stage("Store Window Assets");
        store.tag = "Store Window Assets";
        store.AddComponent<IAPManager>();
        Open();
        return store;
    }

    /// <summary>A tap in the next frame, as a player's tap comes after what opened the button.</summary>
    protected static void Tap(GameObject go)
    {
        Host.Step();
        Assert.True(Host.Tap(go), go.name + " took no tap");
    }

    protected static void Escape()
    {
        Host.ReleaseKey(KeyCode.Escape);
        Host.Step();
    }

    protected AudioSource Sound(int index) => camera.GetComponents<AudioSource>()[index];

    protected static int Coins
    {
        get => EncryptedPlayerPrefs.GetInt("coin_currency_ID");
        set => EncryptedPlayerPrefs.SetInt("coin_currency_ID", value);
    }

    protected static string Dialog => DeviceDialog.shown.Count == 0 ? null : DeviceDialog.shown.Last().message;
}

public static class Build
{
    public static GameObject At(this GameObject root, params int[] path) => Host.Child(root, path);

    public static T Add<T>(this GameObject go) where T : Component, new() => go.AddComponent<T>();

    public static T Get<T>(this GameObject go) => go.GetComponent<T>();

    public static Animator Anim(this GameObject root, params int[] path) => root.At(path).GetComponent<Animator>();

    public static bool Is(this GameObject root, string parameter, params int[] path) => root.Anim(path).GetBool(parameter);

    public static bool Tappable(this GameObject go) => go.GetComponents<Collider2D>().Any(c => c.enabled);

    public static string Text(this GameObject go) => go.GetComponent<EasyFontTextMesh>().Text;
}

/*
 * Shares a screenshot through Android on the first tap, after asking for storage permission. The
 * OnMouseUp coroutine waits for the permission callback. If permission is granted and the device
 * is online, it starts Screenshot. Screenshot captures the screen to a JPEG in persistent storage
 * and sends it with an ACTION_SEND intent from the current Unity activity. Once "GivePermission"
 * is stored, later taps only show the permission panel and switch the colliders so that only its
 * OK button responds.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using SA.Common.Pattern;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour {

    private Vector3 originalSize;

    public GameObject permissionComponents;

    public CircleCollider2D retryButton;
    public CircleCollider2D homeShare;
    public CircleCollider2D shareButton;
    public CapsuleCollider2D noAds;
    public BoxCollider2D okButton;

    public Animator fadePermission;
    public Animator permissionBanner;



    void Start()
    {
        originalSize = transform.localScale;
    }

    public IEnumerator Screenshot()
    {
        // Capturing after the frame is rendered makes the image show the finished screen.
        yield return new WaitForEndOfFrame();

        // The last share's file is removed only now, as the app it went to may still read it.
        File.Delete(Application.persistentDataPath + "/Kabusan.jpeg");
        Application.CaptureScreenshot("Kabusan.jpeg");
        // The file is written after the call returns, so the share waits until it is there.
        while (!File.Exists(Application.persistentDataPath + "/Kabusan.jpeg")) yield return null;
         
        // Builds a send intent carrying the JPEG as EXTRA_STREAM, given as a file: URI with type
        // image/jpeg.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
         
        AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file:" + Application.persistentDataPath + "/Kabusan.jpeg");
        Debug.Log(uriObject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // Opens Android's share chooser or target app from the activity Unity is running in.
        currentActivity.Call("startActivity", intentObject);

        // Stops every coroutine still running on this component once the share has been started.
        StopAllCoroutines();
    }

    void OnMouseDown()
    {
        GetComponent<Animator>().enabled = false;
        transform.localScale *= 0.9f;
    }

    IEnumerator OnMouseUp()
    {
        GetComponent<Animator>().enabled = true;
        transform.localScale = originalSize;
        GetComponent<AudioFromAnim>().PlayOnTouch(1);

        // A missing "GivePermission" key means the first tap: storage permission is requested, and
        // sharing starts only if the player grants it and the device is online.
        if(PlayerPrefs.HasKey("GivePermission") == false)
        {
            bool answered = false;
            // Any completed request sets the flag, whatever the answer; the grant is checked
            // separately below.
            System.Action<AN_GrantPermissionsResult> onAnswer = answer => answered = true;
            PermissionsManager.ActionPermissionsRequestCompleted += onAnswer;
            PermissionsManager.Instance.RequestPermissions(AN_Permission.WRITE_EXTERNAL_STORAGE);
            while (!answered) yield return null;
            // Unsubscribes after the answer so later requests do not touch this coroutine's flag.
            PermissionsManager.ActionPermissionsRequestCompleted -= onAnswer;
            bool result = PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE);
            if(result == true)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    StartCoroutine(Screenshot());
                }
                else
                {
                    AndroidMessage.Create("ERROR", "You need to be connected to internet");
                }
            }

            // Stored whether or not permission was granted, so this request path runs only once.
            PlayerPrefs.SetInt("GivePermission", 1);
        }
        else
        {
            // Shows the permission panel with its fade and banner animations.
            permissionComponents.gameObject.SetActive(true);
            fadePermission.SetBool("Fade In", true);
            permissionBanner.SetBool("Grow", true);
            // Disables the other buttons' colliders so only the OK button responds while the panel
            // is up.
            retryButton.enabled = false;
            homeShare.enabled = false;
            shareButton.enabled = false;
            noAds.enabled = false;
            okButton.enabled = true;
        }
    }
}

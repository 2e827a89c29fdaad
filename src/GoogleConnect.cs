/*
 * Shows and toggles the game-service connection from one sprite button. On enable, the material
 * shows the live state: colored when connected and gray otherwise. A tap decides what to do from
 * the stored "Connect" flag, not from the live state. It then flips that flag and the material
 * right away, before any connection result arrives.
 */
using UnityEngine;
using SA.Common.Pattern;

public class GoogleConnect : MonoBehaviour {

    private Vector3 originalSize;
    public Material defaultMaterial;
    public Material grayMaterial;

    private void OnEnable()
    {
        if(Singleton<GooglePlayConnection>.Instance.IsConnected == true)
        {
            GetComponent<SpriteRenderer>().material = defaultMaterial;
        }
        else
        {
            GetComponent<SpriteRenderer>().material = grayMaterial;
        }
    }

    void Start () {
        originalSize = transform.localScale;
    }

    void OnMouseDown()
    {
        // Shrinks the button to 90% while held; the Animator is stopped so it cannot overwrite the
        // scale until release restores both.
        transform.localScale *= 0.9f;
        transform.GetComponent<Animator>().enabled = false;
    }

    void OnMouseUp()
    {
        GetComponent<AudioFromAnim>().PlayOnTouch(1);
        transform.localScale = originalSize;
        transform.GetComponent<Animator>().enabled = true;
        // When offline, a tap only shows a dialog; the flag and material stay as they are.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // A missing key reads as 0, so the first tap connects; any stored value other than 0
            // or 1 makes the tap do nothing.
            if (PlayerPrefs.GetInt("Connect") == 0)
            {
                Singleton<UM_GameServiceManager>.Instance.Connect();

                PlayerPrefs.SetInt("Connect", 1);
                GetComponent<SpriteRenderer>().material = defaultMaterial;
            }
            else if (PlayerPrefs.GetInt("Connect") == 1)
            {
                Singleton<UM_GameServiceManager>.Instance.Disconnect();

                PlayerPrefs.SetInt("Connect", 0);
                GetComponent<SpriteRenderer>().material = grayMaterial;
            }
        }
        else
        {
            AndroidDialog.Create("Error", "You need to be connected to Internet");
        }
    }
}

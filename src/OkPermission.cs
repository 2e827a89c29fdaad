/*
 * Confirms a permission banner before sharing. On release the button disables its own collider,
 * plays a sound and starts DeactivateBanner. That coroutine shrinks and fades the banner, waits
 * 0.3 s of real time, re-enables the retry, home-share, share and no-ads colliders, then asks for
 * write access to external storage and waits for the answer. If access is granted and a network
 * connection exists, the share screenshot coroutine runs; without a network an error dialog
 * appears. The permission components are hidden afterwards whether or not access was granted.
 */
using SA.Android.App;
using SA.Android.Content;
using SA.Common.Pattern;
using System.Collections;
using UnityEngine;

public class OkPermission : MonoBehaviour
{
    private Vector3 originalSize;
    public GameObject permissionComponents;
    public GameObject shareButton;
    public CircleCollider2D retryButton;
    public CircleCollider2D homeShare;
    public CapsuleCollider2D noAds;
    public Animator fadePermission;

    private AndroidActivityResult link;
    private void Start()
    {
        originalSize = transform.localScale;
    }
    IEnumerator DeactivateBanner()
    {
        transform.parent.GetComponent<Animator>().SetBool("Grow", false);
        fadePermission.SetBool("Fade In", false);
        yield return new WaitForSecondsRealtime(0.3f);

        retryButton.enabled = true;
        homeShare.enabled = true;
        shareButton.GetComponent<CircleCollider2D>().enabled = true;
        noAds.enabled = true;
        // The grant is read once the player has answered the permission dialog.
        bool answered = false;
        // The handler ignores the result and only flips the flag. It is attached before the
        // request, so a completion raised during RequestPermissions is still caught, and it is
        // detached once the answer arrives.
        System.Action<AN_GrantPermissionsResult> onAnswer = answer => answered = true;
        PermissionsManager.ActionPermissionsRequestCompleted += onAnswer;
        Singleton<PermissionsManager>.Instance.RequestPermissions(AN_Permission.WRITE_EXTERNAL_STORAGE);
        while (!answered) yield return null;
        PermissionsManager.ActionPermissionsRequestCompleted -= onAnswer;
        // The grant state is queried again here rather than taken from the callback's argument.
        bool isGranted = PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE);
        if (isGranted)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // The coroutine is started on the ShareButton component, not here, so its lifetime
                // is tied to the share button's object rather than to this one.
                shareButton.GetComponent<ShareButton>().StartCoroutine(shareButton.GetComponent<ShareButton>().Screenshot());
                
            }
            else
            {
                AndroidMessage.Create("ERROR", "You need to be connected to internet");
            }
        }
            

        permissionComponents.gameObject.SetActive(false);
    }
    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
    }

    void OnMouseUp()
    {
        // The collider is turned off first so a second release cannot start another request;
        // nothing in this class turns it back on.
        GetComponent<BoxCollider2D>().enabled = false;
        transform.localScale = originalSize;
        GetComponent<AudioFromAnim>().PlayOnTouch(1f);
        StartCoroutine(DeactivateBanner());
    }
}

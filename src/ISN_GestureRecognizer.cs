using System;
using SA.Common.Pattern;
using UnityEngine;

/// <summary>
/// Native gesture recognizer handler.
/// </summary>
public class ISN_GestureRecognizer : Singleton<ISN_GestureRecognizer> {
    /// <summary>
    /// Occurs when on swipe.
    /// * `ISN_SwipeDirection` - Swipe direction.
    /// </summary>
    public event Action<ISN_SwipeDirection> OnSwipe = delegate { };

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
    private void OnSwipeAction(string data) {
        // Non-numeric data throws FormatException; null data becomes 0.
        var val = Convert.ToInt32(data);
        // The empty default handler lets this fire without subscribers.
        OnSwipe((ISN_SwipeDirection)val);
    }
}

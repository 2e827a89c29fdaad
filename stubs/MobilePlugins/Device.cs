// Stand-in for the mobile plug-ins' device parts: the native dialogs (AndroidDialog,
// AndroidMessage, IOSMessage), which are remembered instead of drawn; the permissions manager,
// where the player grants a request in the next frame; the native logger; and the swipe
// directions.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public abstract class DeviceDialog
{
    /// <summary>Every dialog shown, in order.</summary>
    public static readonly List<DeviceDialog> shown = new List<DeviceDialog>();
    public readonly string title, message;

    static DeviceDialog()
    {
        Host.Resetting += shown.Clear;
    }

    protected DeviceDialog(string title, string message)
    {
        this.title = title;
        this.message = message;
        shown.Add(this);
    }
}

public class AndroidDialog : DeviceDialog
{
    private AndroidDialog(string title, string message) : base(title, message) { }

    public static AndroidDialog Create(string title, string message) => new AndroidDialog(title, message);
}

public class AndroidMessage : DeviceDialog
{
    private AndroidMessage(string title, string message) : base(title, message) { }

    public static AndroidMessage Create(string title, string message) => new AndroidMessage(title, message);
}

public class IOSMessage : DeviceDialog
{
    private IOSMessage(string title, string message) : base(title, message) { }

    public static IOSMessage Create(string title, string message) => new IOSMessage(title, message);
}

public enum AN_Permission
{
    WRITE_EXTERNAL_STORAGE
}

public class AN_GrantPermissionsResult { }

public class PermissionsManager : Singleton<PermissionsManager>
{
    /// <summary>Raised when the player has answered the permission dialog.</summary>
    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted = delegate { };

    private readonly HashSet<AN_Permission> granted = new HashSet<AN_Permission>();
    private readonly HashSet<AN_Permission> asked = new HashSet<AN_Permission>();

    static PermissionsManager()
    {
        Host.Resetting += () => ActionPermissionsRequestCompleted = delegate { };
    }

    public void RequestPermissions(params AN_Permission[] permissions) => asked.UnionWith(permissions);

    /// <summary>The player answers the dialog in the frame after the request, granting it.</summary>
    private void Update()
    {
        if (asked.Count == 0)
            return;
        granted.UnionWith(asked);
        asked.Clear();
        ActionPermissionsRequestCompleted(new AN_GrantPermissionsResult());
    }

    public static bool IsPermissionGranted(AN_Permission permission) => Instance.granted.Contains(permission);
}

public static class ISN_Logger
{
    public static void Log(string message, LogType logType) => Debug.Log(message);
}

public enum ISN_SwipeDirection
{
    Left,
    Right,
    Up,
    Down
}

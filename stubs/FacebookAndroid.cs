#if UNITY_ANDROID
// Stand-in for the Facebook plugin's Android side, compiled for the Android build only: a login
// with read permissions opens a session and hands its token to Facebook.instance, a
// reauthorization adds publish permissions, and each raises FacebookManager's events. Setting
// personCancels makes the person cancel the next login; setting personWaits leaves the login
// dialog open until personConfirms.
using System;
using System.Collections.Generic;

public static class FacebookAndroid {
    public static bool personCancels;
    public static bool personWaits;

    private static string _applicationId;
    private static string _accessToken;
    private static string[] _readPermissions;
    private static readonly List<string> _permissions = new List<string>();

    /// <summary>
    /// The permissions of the open session, in the order they were granted.
    /// </summary>
    public static string[] permissions {
        get { return _permissions.ToArray(); }
    }

    public static void init(string applicationId) {
        _applicationId = applicationId;
    }

    public static void loginWithReadPermissions(string[] readPermissions) {
        if (string.IsNullOrEmpty(_applicationId)) {
            FacebookManager._RaiseLoginFailed("The plugin has no application id");
            return;
        }
        if (personCancels) {
            personCancels = false;
            FacebookManager._RaiseLoginFailed("The person cancelled the login");
            return;
        }
        _readPermissions = readPermissions;
        if (!personWaits) {
            personConfirms();
        }
    }

    /// <summary>
    /// The person confirms the open login dialog, which opens the session.
    /// </summary>
    public static void personConfirms() {
        personWaits = false;
        _permissions.Clear();
        _permissions.AddRange(_readPermissions);
        _accessToken = Guid.NewGuid().ToString("N");
        Facebook.instance.accessToken = _accessToken;
        FacebookManager._RaiseSessionOpened();
    }

    public static void reauthorizeWithPublishPermissions(string[] publishPermissions, FacebookSessionDefaultAudience audience) {
        if (_accessToken == null) {
            FacebookManager._RaiseReauthorizationFailed("No session is open");
            return;
        }
        _permissions.AddRange(publishPermissions);
        FacebookManager._RaiseReauthorizationSucceeded();
    }

    public static void logout() {
        _accessToken = null;
        _permissions.Clear();
        Facebook.instance.accessToken = null;
    }

    public static string getAccessToken() {
        return _accessToken;
    }
}
#endif

// Stand-in for the Facebook plugin's event hub: its native side raises these events when a session
// opens, a login fails, or a reauthorization ends.
using System;

public enum FacebookSessionDefaultAudience {
    OnlyMe,
    Friends,
    Everyone
}

public static class FacebookManager {
    public static event Action sessionOpenedEvent;
    public static event Action<string> loginFailedEvent;
    public static event Action reauthorizationSucceededEvent;
    public static event Action<string> reauthorizationFailedEvent;

    internal static void _RaiseSessionOpened() {
        if (sessionOpenedEvent != null) sessionOpenedEvent();
    }

    internal static void _RaiseLoginFailed(string error) {
        if (loginFailedEvent != null) loginFailedEvent(error);
    }

    internal static void _RaiseReauthorizationSucceeded() {
        if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent();
    }

    internal static void _RaiseReauthorizationFailed(string error) {
        if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error);
    }
}

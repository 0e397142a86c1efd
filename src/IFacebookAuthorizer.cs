using System;

/// <summary>
/// A way of signing in to Facebook: the browser flow on the desktop, the plugin on Android.
/// </summary>
public interface IFacebookAuthorizer
{
    FacebookAuthorizerState state { get; }

    event EventHandler AuthorizationSucceeded;
    event EventHandler AuthorizationFailed;

    void Authorize(string applicationId, string[] readPermissions, string[] publishPermissions, string urlSchemeSuffix);
    void Update();
    void Reset();
    void OnApplicationFocus(bool hasFocus);
}

public enum FacebookAuthorizerState
{
    notAuthorized,
    pendingAuthorize,
    authorized,
    errorAuthorize,
    errorUnkown,
}

/*
 * Runs a two-step sign-in for a platform subclass. Authorize drops earlier listeners, stores the
 * id and copies of both permission lists, then calls the subclass's Init and Login. The static
 * FacebookManager events drive the next step: when a session opens, the login handlers are swapped
 * for reauthorization handlers and publish permissions are requested with the session's audience.
 * Reauthorization success sets authorized and raises AuthorizationSucceeded, while a failure at
 * either step sets errorAuthorize and raises AuthorizationFailed. Each handler detaches its own
 * pair as its step ends, so every step reacts at most once.
 */
using System;
using System.Linq;

public abstract class FacebookAuthorizer : IFacebookAuthorizer
{
    protected string applicationId;

    private string[] readPermissions;
    private string[] publishPermissions;

    public FacebookAuthorizer()
    {
        state = FacebookAuthorizerState.notAuthorized;
    }

    public event EventHandler AuthorizationSucceeded;
    public event EventHandler AuthorizationFailed;

    public FacebookAuthorizerState state
    {
        get;
        private set;
    }

    public void Authorize(string applicationId, string[] readPermissions, string[] publishPermissions, string urlSchemeSuffix)
    {
        // Removes handlers left by an earlier call, so repeated Authorize calls don't stack
        // duplicate subscriptions on the static events; an authorized session is logged out here
        // first.
        Reset();

        state = FacebookAuthorizerState.pendingAuthorize;

        this.applicationId = applicationId;
        // ToArray copies, so later changes to the caller's arrays don't alter what is requested; a
        // null array throws here.
        this.readPermissions = readPermissions.ToArray();
        this.publishPermissions = publishPermissions.ToArray();

        // Subscribed before Login, so an answer raised while Login is still running is not missed.
        RegisterLoginEvents();

        UnityEngine.Debug.Log("Facebook: Initializing plugin");
        Init();

        UnityEngine.Debug.Log("Facebook:  Logging in");
        Login(urlSchemeSuffix, this.readPermissions);
    }

    protected abstract void Init();
    protected abstract void Login(string urlSchemeSuffix, string[] readPermissions);
    protected abstract void Logout();
    protected abstract void ReauthorizeWithPublish(string[] publishPermissions, FacebookSessionDefaultAudience audience);
    protected abstract string GetAccessToken();
    protected abstract FacebookSessionDefaultAudience GetSessionAudience();

    private void RegisterLoginEvents()
    {
        FacebookManager.sessionOpenedEvent += OnLogginSucceeded;
        FacebookManager.loginFailedEvent += OnLoginFailed;
    }

    /// <summary>
    /// Removing a handler that was never added does nothing, so Reset can call both deregister
    /// methods in any state.
    /// </summary>
    private void DeregisterLoginEvents()
    {
        FacebookManager.sessionOpenedEvent -= OnLogginSucceeded;
        FacebookManager.loginFailedEvent -= OnLoginFailed;
    }

    private void OnLogginSucceeded()
    {
        DeregisterLoginEvents();
        // Only the reauthorization pair is active from here on, so a repeated session-opened event
        // can't request publish permissions twice.
        RegisterReauthorizationEvents();

        UnityEngine.Debug.Log("Facebook: ReauthorizeWithPublish");
        ReauthorizeWithPublish(publishPermissions, GetSessionAudience());
    }

    private void OnLoginFailed(string error)
    {
        DeregisterLoginEvents();

        UnityEngine.Debug.Log("Facebook: OnLoginFailed");
        state = FacebookAuthorizerState.errorAuthorize;
        FireFailedEvent();
    }

    private void FireFailedEvent()
    {
        if (AuthorizationFailed != null) AuthorizationFailed.Invoke(this, EventArgs.Empty);
    }

    private void RegisterReauthorizationEvents()
    {
        FacebookManager.reauthorizationSucceededEvent += OnReauthorizationSucceeded;
        FacebookManager.reauthorizationFailedEvent += OnReauthorizationFailed;
    }

    private void DeregisterReauthorizationEvents()
    {
        FacebookManager.reauthorizationSucceededEvent -= OnReauthorizationSucceeded;
        FacebookManager.reauthorizationFailedEvent -= OnReauthorizationFailed;
    }

    private void OnReauthorizationSucceeded()
    {
        DeregisterReauthorizationEvents();

        UnityEngine.Debug.Log("Facebook: OnReauthorizationSucceeded");
        state = FacebookAuthorizerState.authorized;
        if (AuthorizationSucceeded != null) AuthorizationSucceeded.Invoke(this, EventArgs.Empty);
    }

    private void OnReauthorizationFailed(string obj)
    {
        DeregisterReauthorizationEvents();

        UnityEngine.Debug.Log("Facebook: OnReauthorizationFailed");
        state = FacebookAuthorizerState.errorAuthorize;
        FireFailedEvent();
    }


    /// <summary>
    /// A pending sign-in stops listening, so signing in again is not answered twice. Only an
    /// authorized session is logged out. The state itself is left as it is.
    /// </summary>
    public void Reset()
    {
        DeregisterLoginEvents();
        DeregisterReauthorizationEvents();
        if (state == FacebookAuthorizerState.authorized)
        {
            Logout();
        }
    }

    /// <summary>
    /// Read through to the subclass on each access; nothing is cached here.
    /// </summary>
    public string accessToken
    {
        get
        {
            return GetAccessToken();
        }
    }

    /// <summary>
    /// Empty: progress comes from the FacebookManager events, not from polling.
    /// </summary>
    public void Update()
    {
    }

    public void OnApplicationFocus(bool hasFocus)
    {
    }
}

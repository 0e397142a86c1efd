/*
 * Unity singleton component that owns one authorizer and re-raises its outcome as its own events.
 * Authorize only sets a flag under a lock. The next Update then builds the authorizer if needed,
 * subscribes to it and starts it with the inspector values. Update, focus changes and reset are
 * passed on to the current authorizer, and reset detaches and drops it, so the next request builds
 * a fresh one. Setting disabled turns the component off in Start and turns every public entry
 * point into a no-op.
 */
using System.Reflection;
using UnityEngine;

// ReSharper disable once CheckNamespace
[AddComponentMenu("TordeRel/FacebookController")]
[RequireComponent(typeof(MonoHttpsWorkaround))]
public class FacebookAuthorizerController : SingletonMonoBehaviour<FacebookAuthorizerController>
{
    public string urlWebInterface;

    public string[] readPermissions;

    public string[] publishPermissions;

    public string applicationId;

    public string urlSchemeSuffix;

    public bool disabled;

    private IFacebookAuthorizer _authorize;
    /// <summary>
    /// Set by Authorize and consumed by Update, both under _lock.
    /// </summary>
    private bool _shouldAuthorize;

    public string previousAccessToken;
    private object _lock = new object();

    public event System.EventHandler authorizationSucceeded;
    public event System.EventHandler authorizationFailed;

    void Start()
    {
        if (disabled)
        {
            enabled = false;
            return;
        }
    }

    public FacebookAuthorizerState authorizeState
    {
        get
        {
            // With no authorizer it reports notAuthorized, so IsAuthorizedOrAuthorizing is false
            // and callers start a new request.
            return _authorize == null ? FacebookAuthorizerState.notAuthorized : _authorize.state;
        }
    }

    private IFacebookAuthorizer GetAuthorizer()
    {
        if(disabled) return null;

        Assembly assembly = Assembly.GetAssembly(GetType());
        // Looked up by name in the assembly that holds this component's runtime type;
        // CreateInstance needs a public parameterless constructor.
        var androidAuthorizerType = assembly.GetType("AndroidFacebookAuthorizer");
        if(androidAuthorizerType != null)
        {
            return (IFacebookAuthorizer)System.Activator.CreateInstance( androidAuthorizerType );
        }
        // Used whenever no type of that name exists, with urlWebInterface as the address of the
        // sign-in interface.
        return new PCFacebookAuthorizer(urlWebInterface); // fallback
    }

    void Update()
    {
        if(disabled) return;

        // The check, creation, start and flag clear run as one step against Authorize's
        // reset-and-set, so a request is neither lost nor started on a dropped authorizer.
        lock (_lock)
        {
            if (_shouldAuthorize)
            {
                if (_authorize == null)
                {
                    _authorize = GetAuthorizer();
                    // Subscribed once per authorizer instance; reset detaches before dropping it.
                    RegisterAuthorizationEvents();
                }

                _authorize.Authorize(applicationId, readPermissions, publishPermissions, urlSchemeSuffix);
                _shouldAuthorize = false;
            }
        }

        if (_authorize != null)
        {
            _authorize.Update();
        }
    }

    private void OnAuthorizationSucceeded(object sender, System.EventArgs e)
    {
        // Detaches after the first answer, so a later answer from the same authorizer is not
        // forwarded again.
        DeregisterAuthorizationEvents();

        if (authorizationSucceeded != null) authorizationSucceeded.Invoke(this, System.EventArgs.Empty);
    }

    private void OnAuthorizationFailed(object sender, System.EventArgs e)
    {
        DeregisterAuthorizationEvents();

        if (authorizationFailed != null) authorizationFailed.Invoke(this, System.EventArgs.Empty);
    }

    private void RegisterAuthorizationEvents()
    {
        _authorize.AuthorizationSucceeded += OnAuthorizationSucceeded;
        _authorize.AuthorizationFailed += OnAuthorizationFailed;
    }

    private void DeregisterAuthorizationEvents()
    {
        _authorize.AuthorizationSucceeded -= OnAuthorizationSucceeded;
        _authorize.AuthorizationFailed -= OnAuthorizationFailed;
    }

    public void OnApplicationFocus(bool hasFocus)
    {
        if(disabled) return;

        if (_authorize != null)
        {
            _authorize.OnApplicationFocus(hasFocus);
        }
    }

    public void reset()
    {
        if(disabled) return;

        if (_authorize != null)
        {
            DeregisterAuthorizationEvents();
            _authorize.Reset();
        }
        _authorize = null;
    }

    public bool IsAuthorizedOrAuthorizing()
    {
        // Pending counts too, so callers such as ResultLessFacebookPost don't start a second
        // request while one is running.
        return authorizeState == FacebookAuthorizerState.authorized || authorizeState == FacebookAuthorizerState.pendingAuthorize;
    }

    public void Authorize()
    {
        if(disabled) return;

        // An authorized session is kept. Any other state, pending included, resets and drops the
        // current authorizer.
        if (authorizeState == FacebookAuthorizerState.authorized)
            return;

        lock (_lock)
        {
            reset();
            _shouldAuthorize = true;
        }
    }
}

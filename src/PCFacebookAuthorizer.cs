/*
 * Browser-based authorization. Authorize starts downloading a JSON document from the interface
 * URL, and Update polls it, reads an authorize URL and a get URL, opens the first in the browser
 * and starts a stopwatch. When the application regains focus more than TimeToWaitForAnswer seconds
 * later, OnApplicationFocus requests the get URL. Update then finds an access token (success), an
 * error (failure) or neither (back to waiting). Exceptions end in errorUnknown and raise
 * AuthorizationFailed, and the state property maps these internal steps onto
 * FacebookAuthorizerState.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class PCFacebookAuthorizer : IFacebookAuthorizer
{
    #region Variables

    private AuthorizationState _state;
    private WWW _www;
    private Stopwatch _stopwatch = new Stopwatch();

    private const string json_Authorize = "authorize";
    private const string json_Get = "get";

    private const string json_AccessToken = "access_token";
    private const string json_Error = "error";
    /// <summary>
    /// In seconds: focus regained 0.5 s after the browser opens does nothing, while focus regained
    /// after 1.5 s asks for the token.
    /// </summary>
    private const double TimeToWaitForAnswer = 1d;
    private string _urlGet;
    private string _urlInterface;

    public event EventHandler AuthorizationSucceeded;
    public event EventHandler AuthorizationFailed;

    #endregion

    public PCFacebookAuthorizer( string urlInterface )
    {
        _urlInterface = urlInterface;
    }

    public FacebookAuthorizerState state
    {
        get
        {
            // All three in-progress steps report pendingAuthorize; none falls to the default and
            // reports notAuthorized.
            switch( _state ) 
            {
                case AuthorizationState.retrievingAccessUrls:
                case AuthorizationState.waitingForAuthorizationConfirm:
                case AuthorizationState.retrievingAccessToken:
                    return FacebookAuthorizerState.pendingAuthorize;
                    
                case AuthorizationState.success:
                    return FacebookAuthorizerState.authorized;
                    
                case AuthorizationState.error:
                    return FacebookAuthorizerState.errorAuthorize;
                    
                case AuthorizationState.errorUnknown:
                    return FacebookAuthorizerState.errorUnkown;
                    
                default:
                    return FacebookAuthorizerState.notAuthorized;
            }
        }
    }

    public void Authorize( string applicationId , string[] readPermissions , string[] publishPermissions , string urlSchemeSuffix )
    {
        // Starts only from none. No step sets _state back to none, and Reset is empty, so an
        // instance authorizes once; the controller builds a new instance after reset.
        if( _state != AuthorizationState.none ) return;

        try 
        {
            _www = new WWW( _urlInterface );
            // Set only after the request object is created; if creation throws, the state stays
            // none, the error is logged and no event fires, so a later call can try again.
            _state = AuthorizationState.retrievingAccessUrls;
        }
        catch( System.Exception exc ) 
        {
            UnityEngine.Debug.LogError("Facebook: " + exc.ToString());
        }
    }


    /// <summary>
    /// Called every frame by the controller. Only the two download steps do work here; the other
    /// states wait for focus or have finished.
    /// </summary>
    public void Update() 
    {
        try 
        {
            switch( _state ) 
            {
                case AuthorizationState.retrievingAccessUrls:
                    if( _www.isDone ) 
                    {
                        // The cast throws if the response is not a JSON object; the outer catch
                        // turns that into errorUnknown.
                        Hashtable respObj =(Hashtable)MiniJSON.jsonDecode(_www.text);

                        string urlAuthorize = (string)respObj[json_Authorize];
                        // A missing key gives null, because the Hashtable indexer returns null for
                        // absent keys.
                        _urlGet = (string)respObj[json_Get];

                        _www = null;
                        _state = AuthorizationState.waitingForAuthorizationConfirm;

                        Application.OpenURL( urlAuthorize );

                        // Timed from the moment the browser is opened, which is what
                        // OnApplicationFocus compares against.
                        _stopwatch.Reset();
                        _stopwatch.Start();
                    }
                    break;
                    
                case AuthorizationState.retrievingAccessToken:
                    if( _www.isDone ) 
                    {
                        try 
                        {
                            Hashtable respObj =(Hashtable)MiniJSON.jsonDecode(_www.text);

                            // access_token is checked before error, so a response holding both
                            // counts as a token response.
                            if(respObj.ContainsKey(json_AccessToken))
                            {
                                UnityEngine.Debug.Log("retrievingAccessToken: json_AccessToken");
                                string accessToken = (string)respObj[json_AccessToken];
                                // Stored before the null check, so a null token is stored too
                                // before the failure path runs.
                                Facebook.instance.accessToken = accessToken;
                                if(accessToken != null)
                                {
                                    _state = AuthorizationState.success;
                                    _www = null;
                                    if(AuthorizationSucceeded != null) AuthorizationSucceeded.Invoke(this, EventArgs.Empty);
                                }
                                else
                                {
                                    _state = AuthorizationState.errorUnknown;
                                    _www = null;
                                    FireFailedEvent();
                                }
                            }
                            else if(respObj.ContainsKey(json_Error))
                            {
                                UnityEngine.Debug.Log("retrievingAccessToken: json_Error");
                                _state = AuthorizationState.error;
                                _www = null;
                                FireFailedEvent();
                            }
                            else
                            {
                                // Neither key means the user has not confirmed yet: back to
                                // waiting, and the next focus gain after the delay asks again.
                                UnityEngine.Debug.Log("retrievingAccessToken: waitingForAuthorizationConfirm");
                                _state = AuthorizationState.waitingForAuthorizationConfirm;
                                _www = null;
                            }
                        }
                        catch( Exception ) 
                        {
                            
                            // Handled here, so a bad token response is logged without the
                            // exception text; state and event match the outer handler.
                            UnityEngine.Debug.Log("retrievingAccessToken: errorUnknown " );
                            _state = AuthorizationState.errorUnknown;
                            _www = null;
                            FireFailedEvent();
                        }
                    }
                    break;
            }
        }
        catch( System.Exception exc ) 
        {
            // Catches failures such as a non-object answer in retrievingAccessUrls.
            _state = AuthorizationState.errorUnknown;
            UnityEngine.Debug.LogError("Facebook: " + exc.ToString());

            FireFailedEvent();
        }
    }

    private void FireFailedEvent()
    {
        if(AuthorizationFailed != null) 
        { 
            AuthorizationFailed.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Nothing to undo here; the controller discards this instance right after calling it.
    /// </summary>
    public void Reset() {}


    public void OnApplicationFocus(bool hasFocus)
    {
        try
        {
            // Only a focus gain while waiting triggers a request, and losing focus is ignored.
            if(hasFocus && _state == AuthorizationState.waitingForAuthorizationConfirm)
            {
                if( _stopwatch.Elapsed.TotalSeconds > TimeToWaitForAnswer )
                {
                    _www = new WWW(_urlGet);
                    _state = AuthorizationState.retrievingAccessToken;
                    // Restarted, so that after an empty answer a later focus gain can ask again.
                    _stopwatch.Reset();
                    _stopwatch.Start();
                }
            }
        } 
        catch( Exception exc ) 
        {
            _state = AuthorizationState.errorUnknown;
            UnityEngine.Debug.LogError("Facebook: " + exc.ToString());
            FireFailedEvent();
        }
    }

    #region internal stuff

    /// <summary>
    /// Order of use: none, retrievingAccessUrls, waitingForAuthorizationConfirm, then
    /// retrievingAccessToken, which may loop back to waiting; success, error and errorUnknown end
    /// the flow.
    /// </summary>
    enum AuthorizationState
    {
        none,
        retrievingAccessUrls,
        waitingForAuthorizationConfirm,
        retrievingAccessToken,
        success,
        error,
        errorUnknown,
    }

    #endregion
}

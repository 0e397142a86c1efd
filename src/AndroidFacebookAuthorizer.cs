#if UNITY_ANDROID
/// <summary>
/// Sign-in through the Facebook plugin's Android side. The engine compiles it for Android builds
/// only, and FacebookAuthorizerController uses it wherever it is in the assembly.
/// </summary>
public class AndroidFacebookAuthorizer : FacebookAuthorizer
{
    protected override void Init()
    {
        FacebookAndroid.init(applicationId);
    }

    protected override void Login(string urlSchemeSuffix, string[] readPermissions)
    {
        FacebookAndroid.loginWithReadPermissions(readPermissions);
    }

    protected override void Logout()
    {
        FacebookAndroid.logout();
    }

    protected override void ReauthorizeWithPublish(string[] publishPermissions, FacebookSessionDefaultAudience audience)
    {
        FacebookAndroid.reauthorizeWithPublishPermissions(publishPermissions, audience);
    }

    protected override string GetAccessToken()
    {
        return FacebookAndroid.getAccessToken();
    }

    protected override FacebookSessionDefaultAudience GetSessionAudience()
    {
        return FacebookSessionDefaultAudience.Everyone;
    }
}
#endif

using System.Linq;
using UnityEngine;
using Xunit;

public class FacebookTests : SceneTest
{
    private FacebookWebInterface _webInterface = new FacebookWebInterface();
    private string _result;

    public override void Dispose()
    {
        base.Dispose();
        _webInterface.Dispose();
    }

    private void Controller()
    {
        Add<FacebookAuthorizerController>(controller =>
        {
            controller.urlWebInterface = _webInterface.url;
            controller.applicationId = "123";
            controller.readPermissions = new[] { "email" };
            controller.publishPermissions = new[] { "publish_actions" };
        });
    }

    private void PostImage()
    {
        FacebookController.PostImage(new byte[] { 1, 2 }, "My bridge", (error, id) => _result = error ?? "posted", () => _result = "failed");
    }

#if !UNITY_ANDROID
    /// <summary>
    /// The person comes back from the browser after more than a second.
    /// </summary>
    private static void ComeBack()
    {
        RunUntil(() => false, 1.1);
        EngineHost.Focus(true);
    }

    [Fact]
    public void PostImageSignsInThroughTheBrowserThenFurtherPostsGoOutAtOnce()
    {
        Controller();
        PostImage();
        RunUntil(() => EngineHost.OpenedURLs.Count > 0);
        Assert.StartsWith(_webInterface.url + "authorize", EngineHost.OpenedURLs[0]);
        ComeBack();
        RunUntil(() => _result != null);
        Assert.Equal("posted", _result);
        Assert.Equal("My bridge", Facebook.instance.posts[0]["message"]);

        FacebookController.PostMessageWithLinkAndLinkToImage("Look", "http://bridge", "Bridge", "http://bridge.png", "Built", (error, id) => _result = id as string, null);
        Assert.Equal("post_2", _result);
        Assert.Equal(new object[] { "Look", "http://bridge", "Bridge", "http://bridge.png", "Built" },
            new[] { "message", "link", "name", "picture", "caption" }.Select(key => Facebook.instance.posts[1][key]));
    }

    [Fact]
    public void AnErrorFromTheWebInterfaceCallsTheFailureHandler()
    {
        _webInterface.error = "access_denied";
        Controller();
        PostImage();
        RunUntil(() => EngineHost.OpenedURLs.Count > 0);
        ComeBack();
        RunUntil(() => _result != null);
        Assert.Equal("failed", _result);
        Assert.Empty(Facebook.instance.posts);
    }

    [Fact]
    public void ComingBackBeforeConfirmingStillSignsInOnTheNextReturn()
    {
        _webInterface.confirmOnOpen = false;
        Controller();
        PostImage();
        RunUntil(() => EngineHost.OpenedURLs.Count > 0);
        ComeBack();
        ComeBack();
        Assert.Null(_result);
        // The person goes back to the page and confirms there.
        _webInterface.confirmOnOpen = true;
        Application.OpenURL(EngineHost.OpenedURLs[0]);
        ComeBack();
        RunUntil(() => _result != null);
        Assert.Equal("posted", _result);
    }
#else
    [Fact]
    public void PostImageSignsInThroughThePluginWithReadThenPublishPermissions()
    {
        Controller();
        PostImage();
        Run(0.02f);
        Assert.Equal("posted", _result);
        Assert.Equal(new[] { "email", "publish_actions" }, FacebookAndroid.permissions);
        Assert.Empty(EngineHost.OpenedURLs);
    }

    [Fact]
    public void ACancelledLoginCallsTheFailureHandler()
    {
        FacebookAndroid.personCancels = true;
        Controller();
        PostImage();
        Run(0.02f);
        Assert.Equal("failed", _result);
        Assert.Empty(Facebook.instance.posts);
    }

    [Fact]
    public void AuthorizingAgainWhileTheLoginDialogIsOpenSucceedsOnce()
    {
        FacebookAndroid.personWaits = true;
        int succeeded = 0;
        AndroidFacebookAuthorizer authorizer = new AndroidFacebookAuthorizer();
        authorizer.AuthorizationSucceeded += (sender, e) => succeeded++;
        authorizer.Authorize("123", new[] { "email" }, new[] { "publish_actions" }, null);
        authorizer.Authorize("123", new[] { "email" }, new[] { "publish_actions" }, null);
        FacebookAndroid.personConfirms();
        Assert.Equal(1, succeeded);
        Assert.Equal(FacebookAuthorizerState.authorized, authorizer.state);
    }
#endif
}

/*
 * Runs one post action as soon as authorization allows it. If the controller is neither authorized
 * nor authorizing, it subscribes to the controller's events and starts authorization. Otherwise,
 * which includes a request still pending, it posts at once. On the first answer it detaches, then
 * either posts or calls the failure callback.
 */
using System;

public class ResultLessFacebookPost
{
    private readonly Action post;
    private readonly Action onAuthenicationFailed;

    /// <summary>
    /// The controller's event subscription keeps this instance reachable until an answer arrives,
    /// which is why constructing it without keeping a reference still works.
    /// </summary>
    public ResultLessFacebookPost(Action post, Action onAuthenicationFailed)
    {
        this.post = post;
        this.onAuthenicationFailed = onAuthenicationFailed;

        FacebookAuthorizerController controller = FacebookAuthorizerController.Instance;
        if (!controller.IsAuthorizedOrAuthorizing())
        {
            controller.authorizationSucceeded += OnAuthorizationSucceeded;
            controller.authorizationFailed += OnAuthorizationFailed;

            controller.Authorize();
        }
        else
        {
            // Sender and args are unused, so null is passed; the deregistration inside removes
            // handlers that were never added, which does nothing.
            OnAuthorizationSucceeded(null, null);
        }
    }

    private void DeregisterAuthorizationEvents()
    {
        FacebookAuthorizerController controller = FacebookAuthorizerController.Instance;
        controller.authorizationSucceeded -= OnAuthorizationSucceeded;
        controller.authorizationFailed -= OnAuthorizationFailed;
    }

    private void OnAuthorizationSucceeded(object sender, System.EventArgs e)
    {
        DeregisterAuthorizationEvents();

        post();
    }

    private void OnAuthorizationFailed(object sender, System.EventArgs e)
    {
        DeregisterAuthorizationEvents();

        onAuthenicationFailed();
    }
}

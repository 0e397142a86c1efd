// Stand-in for the Facebook plugin's Graph API side (Facebook.instance): a post made with an
// access token is kept in memory and answered with its id; without a token the handler gets an
// error.
using System;
using System.Collections;
using System.Collections.Generic;

public class Facebook {
    public static Facebook instance = new Facebook();

    public string accessToken;

    /// <summary>
    /// The posts made, each with the Graph API's field names.
    /// </summary>
    public readonly List<Hashtable> posts = new List<Hashtable>();

    public void postImage(byte[] image, string message, Action<string, object> completionHandler) {
        Hashtable post = new Hashtable();
        post["source"] = image;
        post["message"] = message;
        _Post(post, completionHandler);
    }

    public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler) {
        Hashtable post = new Hashtable();
        post["message"] = message;
        post["link"] = link;
        post["name"] = linkName;
        post["picture"] = linkToImage;
        post["caption"] = caption;
        _Post(post, completionHandler);
    }

    private void _Post(Hashtable post, Action<string, object> completionHandler) {
        if (string.IsNullOrEmpty(accessToken)) {
            completionHandler("An active access token must be used", null);
            return;
        }
        posts.Add(post);
        completionHandler(null, "post_" + posts.Count);
    }
}

/*
 * Defers a message post with a link and an image link through ResultLessFacebookPost, which runs
 * it after authorization or calls onAuthenicationFailed.
 */
using System;
using UnityEngine;

static public partial class FacebookController
{
    public static void PostMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler, Action onAuthenicationFailed)
    {
        Action post = () => Facebook.instance.postMessageWithLinkAndLinkToImage(message, link, linkName, linkToImage, caption, completionHandler); 
        new ResultLessFacebookPost(post, onAuthenicationFailed);
    }
}

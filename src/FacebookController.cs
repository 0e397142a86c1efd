/*
 * Defers posting image bytes with a message until authorization through ResultLessFacebookPost,
 * reporting a failed authorization through onAuthenicationFailed.
 */
using System;
using UnityEngine;

public static partial class FacebookController
{
    public static void PostImage( byte[] image , string message , Action<string, object> completionHandler, Action onAuthenicationFailed)
    {
        Action post = () => Facebook.instance.postImage( image , message , completionHandler );
        new ResultLessFacebookPost(post, onAuthenicationFailed);
    }
}

// Stand-in for the Facebook SDK (Facebook, Facebook.Unity), a sign-in and sharing service: it
// initialises at once, the game starts without an app link, shares and invites are printed and
// answered with a post, and a log-in is cancelled.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IShareResult : IResult { }
    public interface IAppInviteResult : IResult { }
    public interface ILoginResult : IResult { }

    class Result : IAppLinkResult, IShareResult, IAppInviteResult, ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public string Url { get; set; } = "";
    }

    public static class FB
    {
        static int posts;

        public static bool IsInitialized { get; internal set; }
        public static bool IsLoggedIn => false;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() => UnityEngine.Debug.Log("Facebook: app activated");
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) => callback(new Result { RawResult = "{}" });

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            UnityEngine.Debug.Log("Facebook: share \"" + linkName + "\" " + link);
            callback(new Result { RawResult = "{\"postId\":\"post" + ++posts + "\"}" });
        }

        /// <summary>
        /// This stub always reports a cancelled login; the real SDK shows a login dialog and
        /// reports its result.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) =>
            callback(new Result { Cancelled = true });

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) => callback(new Result { RawResult = "{}" });

            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                UnityEngine.Debug.Log("Facebook: invite with " + appLinkUrl);
                callback(new Result { RawResult = "{\"invite\":\"sent" + ++posts + "\"}" });
            }
        }
    }
}

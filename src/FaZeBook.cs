/*
 * Connects the game to the Facebook SDK. On startup it initializes the SDK, or logs an app
 * activation if the SDK is already up. Once initialization finishes, it requests the direct and
 * deferred app links. Share and SharePageForReward are public entry points that play a tap sound
 * and open a feed dialog built from the serialized text and link fields. Only the reward callback
 * changes game state: on success it adds coins, refreshes the main menu's coin labels and saves
 * through FileManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Facebook;
using Facebook.Unity;
using System.Collections.Generic;

public class FaZeBook : MonoBehaviour
{
    /// <summary>
    /// topMessage is placed before the high score in the shared text; midMessage and botMessage
    /// fill other feed fields.
    /// </summary>
    public string topMessage;
    public string midMessage;
    public string botMessage;
    /// <summary>
    /// Both links are parsed with System.Uri each time a dialog opens, so they must be absolute
    /// URIs or the constructor throws before any dialog appears.
    /// </summary>
    public string appLink;
    public string imageLink;

    private void Awake()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(OnInitComplete, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }


    /// <summary>
    /// Runs as the FB.Init completion callback, so the activation and app link requests below
    /// happen only after the SDK is ready.
    /// </summary>
    private void OnInitComplete()
    {
        var log = string.Format(
             "OnInitCompleteCalled IsLoggedIn='{0}'" + " IsInitialized='{1}'",
             FB.IsLoggedIn,
             FB.IsInitialized);
        Debug.Log(log);

        // Signal an app activation App Event
        FB.ActivateApp();
        FB.GetAppLink(DeepLinkCallback);
        FB.Mobile.FetchDeferredAppLinkData(DeferredDeepLinkCallback);
    }
    private void DeferredDeepLinkCallback(IAppLinkResult result)
    {
        if (!string.IsNullOrEmpty(result.Url))
        {
            Debug.Log("Deeplink : " + result.Url);
        }
        else
        {
            Debug.Log("No deeplinks");
        }

    }
    void DeepLinkCallback(IAppLinkResult result)
    {
       
        if (!string.IsNullOrEmpty(result.Url)) 
        {
            print(result.Url);
            // Looks for "request_ids" only in the query part of the link; IndexOf gives -1 when it
            // is absent.
            var idx = new System.Uri(result.Url).Query.IndexOf("request_ids");

            if (idx != -1)
            {
            }
        }
     
        
     
    }

    /// <summary>
    /// The SDK calls this when its UI covers or uncovers the game; a timeScale of 0 freezes
    /// time-scaled updates until it is set back to 1.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
    public void Share() 
    {
        FileManager.Instance.playSound(FileManager.Instance.tap);
        string shareText = topMessage + FileManager.Instance.highscore.ToString() + "!";
        print(shareText);
        FB.FeedShare(
           string.Empty,
           new System.Uri(appLink),
           shareText,
           botMessage,
           midMessage,
           new System.Uri(imageLink),
           string.Empty,
           ShareCallback
        );
    }

    /// <summary>
    /// Cancellation is checked before the error, and the error before a non-empty raw result; a
    /// result matching none of these does nothing. Success only records an analytics event.
    /// </summary>
    private void ShareCallback(IResult result)
    {
        if (result.Cancelled)
        {
            print("Cancelled");

        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            print("Error on share!");
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {

            Analytics.CustomEvent("version1.1", new Dictionary<string, object>
                      {
                          { "fbshared", 1},
                  });


            print("GOOD");
        }
    }


    public void SharePageForReward()
    {
        FileManager.Instance.playSound(FileManager.Instance.tap);


        FB.FeedShare(
           string.Empty,
           new System.Uri(appLink),
           "I am playing this fun and addictive game, join me!",
           botMessage,
           "Click here to play Lock Dots",
           new System.Uri(imageLink),
           string.Empty,
           ShareCallbackReward
        );

        // The menu closes as soon as the dialog is requested, without waiting for
        // ShareCallbackReward.
        MainMenu.Singleton.CloseFBMenu();
    }

    private void ShareCallbackReward(IResult result)
    {
        if (result.Cancelled)
        {
            print("Cancelled");

        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            print("Error on share!");
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {

            Analytics.CustomEvent("version1.1", new Dictionary<string, object>
                      {
                          { "fbsharedforoffer", 1},
                  });


            print("GOOD");
            // Sets the checkedFacebook flag and adds 60 coins, so 100 coins become 160. Both coin
            // labels then show the new total, and Save is called last so the change is stored.
            FileManager.Instance.checkedFacebook = true;
            FileManager.Instance.coins += 60;

            MainMenu.Singleton.coinsTxT.text = FileManager.Instance.coins.ToString();
            MainMenu.Singleton.coinsShopTxT.text = FileManager.Instance.coins.ToString();

            FileManager.Instance.Save();
        }
    }
    public void InviteFriends()
    {

        FB.Mobile.AppInvite(
            new System.Uri("https://fb.me/YOUR_APP_LINK_ID"),
            new System.Uri(imageLink),
            AppInviteCallback
            );


    }
    private void AppInviteCallback(IAppInviteResult result)
    {
        if (result.Cancelled)
        {
            print("Cancelled");

        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            print("Error on invite!");
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            print("GOOD " + result.RawResult);
        }
    }
    void LogInForUserLikes()
    {
        // Asks for the user_likes read permission, with LoginCallback as the completion handler.
        FB.LogInWithReadPermissions(new List<string>() { "user_likes" }, LoginCallback);
    }
    void LoginCallback(ILoginResult result)
    {
        
    }
}

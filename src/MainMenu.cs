/*
 * Drives the main menu screen. On Start it copies saved values from FileManager.Instance into the
 * score, highscore and coin texts. It then decides which ads and popups (offer, rate, social page)
 * to show from the play count and saved flags, and starts a repeating countdown for the timed coin
 * reward. Public button methods open and close sub-menus and change sound and tutorial state,
 * writing results back to the file manager, which holds all persistent state and is saved after
 * changes. PlayButton hands control to the game by activating the controller, stopping the
 * countdown and disabling this menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class MainMenu : MonoBehaviour {

    /// <summary>
    /// Set in Awake rather than Start so other scripts, such as the purchase and shop handlers that
    /// update the coin texts, can reach it from their own Start or later callbacks.
    /// </summary>
    public static MainMenu Singleton;


    private FileManager fm;
    public GameObject controller;
    public GameObject mainMenuCanvas;
    public GameObject coinsBg;
    public GameObject rewardScreen;
    public GameObject languagesMenu;
    public GameObject shopMenu;
    public GameObject offerMenu;
    public GameObject rateMenu;
    public GameObject fbMenu;
    public GameObject musicMenu;

    public GameObject mainMenuLockDot;

    public Text highscoreTxT;
    public Text coinsTxT;
    public Text rewardTxT;
    public Text coinsShopTxT;

    public Image shopImage;
    public Sprite shopNoNotification;
    public Sprite shopNotification;

    public Sprite[] tutorialImages;
    public GameObject tutorialMenu;
    public Image tutorialImage;
    public int tutorialImageIndex;

    public Button rewardVidButton;
    public Button rewardVidOfferButton;
    public Image soundImage;
    public Image language;

    /// <summary>
    /// Raised by the pause callback and read once by OpenFacebookPage to tell whether the app link
    /// took the user out of the game.
    /// </summary>
    private bool leftApp = false;


    void Awake()
    {
        Singleton = this;
    }

	// Use this for initialization
	void Start()
    {
        fm = FileManager.Instance;
        Controller.Singleton.scoreTxT.text = fm.lastScore.ToString();
        highscoreTxT.text = fm.highscore.ToString();
        coinsTxT.text = fm.coins.ToString();


        // Ads load and the interstitial shows only when neither the bought nor the temporary
        // no-ads flag is set. The interstitial is delayed by a quarter second through Invoke,
        // which finds the method by name, so renaming ShowInterstitial silently stops it.
        if (!fm.hasPurchasedNoAds && !fm.hasTempNoAds)
        {
            fm.LoadAds();
            Invoke("ShowInterstitial", 0.25f);
            if (fm.bannerView != null)
            {
                fm.bannerView.Show();
            }
        }

        // The offer popup appears on every tenth play (10, 20, 30...) but not at a count of 0,
        // where 0 % 10 is also 0. Its video button works only if a rewarded video has already
        // loaded.
        if (fm.timesPlayed % 10 == 0 && fm.timesPlayed != 0)
        {
            offerMenu.SetActive(true);
            if (fm.rewardBasedVideo.IsLoaded())
            rewardVidOfferButton.interactable = true;

            else
            {
                rewardVidOfferButton.interactable = false;
            }




        }

        // The rate prompt needs at least 5 plays and stays off for good once the player has rated
        // or dismissed it. The social page prompt below follows the same pattern from 8 plays.
        if (!fm.closedRate)
        {
            if (fm.timesPlayed >= 5 && !fm.rated)
            {
                rateMenu.SetActive(true);
            }
        }

        if (!fm.closedFacebook)
        {
            if (fm.timesPlayed >= 8 && !fm.checkedFacebook)
            {
                fbMenu.SetActive(true);
            }
        }

        fm.music.pitch = 0.85f;
        fm.points2.pitch = Controller.Singleton.startingPoints2Pitch;

        if (fm.soundOn)
        {
            soundImage.sprite = fm.soundOnSprite;
        }
        else
        {
            soundImage.sprite = fm.soundOffSprite;
        }

        // Runs immediately, then every half second; PlayButton cancels it using the same method
        // name.
        InvokeRepeating("CalculateReward", 0, 0.5f);
        CheckShopNotification();
    }

    public void ShowInterstitial()
    {
        fm.ShowInterstitial();
    }

    public void CheckShopNotification()
    {
        // The shop menu is switched on just long enough for FindObjectsOfType to see its entries,
        // since that call skips inactive objects. Enabling also runs each Shop's OnEnable, which
        // refreshes its unlocked flag before it is read here.
        shopMenu.SetActive(true);
        Shop[] shops = FindObjectsOfType<Shop>();
        shopMenu.SetActive(false);
        // The notification sprite is kept as soon as one affordable locked item is found. If there
        // are no Shop entries, the sprite is left as it was.
        foreach (Shop shop in shops)
        {
            if (shop.GetComponent<Shop>().price <= fm.coins && !shop.GetComponent<Shop>().unlocked)
            {
                shopImage.sprite = shopNotification;
                break;
            }
            else
            {
                shopImage.sprite = shopNoNotification;
            }
        }

    }


    void Update()
    {
        // Back closes the first open menu in the order languages, shop, music, and quits only when
        // none of them is open.
        if(Input.GetKeyDown("escape"))
        {
            fm.playSound(fm.tap);
            if(languagesMenu.active)
            {
                fm.playSound(fm.tap);
                languagesMenu.gameObject.SetActive(false);
            }
            else if(shopMenu.active)
            {
                fm.playSound(fm.tap);
                shopMenu.gameObject.SetActive(false);
            }
            else if(musicMenu.active)
            {
                fm.playSound(fm.tap);
                musicMenu.gameObject.SetActive(false);
            }
            else
            {
                Application.Quit();
            }
        }
    }


    public void PlayButton()
    {
        Dictionary<string, object> soundParams = new Dictionary<string, object>();
        soundParams.Add("soundOn", fm.soundOn);

        // Each setting is sent as its own custom event under the same event name, with one
        // parameter per event.
        Analytics.CustomEvent("version1.1", soundParams);



        Dictionary<string, object> languageParams = new Dictionary<string, object>();
        languageParams.Add("language", fm.language);

        Analytics.CustomEvent("version1.1", languageParams);

        Dictionary<string, object> musicParams = new Dictionary<string, object>();
        musicParams.Add("music", fm.usedMusic);

        Analytics.CustomEvent("version1.1", musicParams);

        fm.playSound(fm.tap);
        Controller.Singleton.score = 0;
        Controller.Singleton.scoreTxT.text = "0";
        controller.SetActive(true);
        mainMenuCanvas.SetActive(false);
        // The decorative menu dot is destroyed, not hidden, so it is gone for the rest of this
        // scene.
        Destroy(mainMenuLockDot.gameObject);


        fm.timesPlayed += 1;
        fm.timesPlayedSinceAd += 1;

        Dictionary<string, object> timesPlayedParams = new Dictionary<string, object>();
        timesPlayedParams.Add("timesPlayed", fm.timesPlayed);

        Analytics.CustomEvent("version1.1", timesPlayedParams);

        fm.StopLoadingAds();

        coinsBg.SetActive(true);
        // Stops the reward countdown that Start scheduled, before this menu object is disabled.
        CancelInvoke("CalculateReward");
        gameObject.SetActive(false);

        // Music index 0 means shuffle, so a new random song is picked at the start of each game.
        if (fm.usedMusic == 0)
        {
            fm.ChooseRandomSong();
        }
    }

    public void SoundButton()
    {
        fm.soundOn = !fm.soundOn;
        fm.playSound(fm.tap);

        if (fm.soundOn)
        {
            soundImage.sprite = fm.soundOnSprite;
        }
        else
        {
            soundImage.sprite = fm.soundOffSprite;
        }

        // Music mute follows the sound setting, and the new setting is saved at once.
        fm.music.mute = !fm.soundOn;
        fm.Save();
    }

    /// <summary>
    /// Counts down nine hours from the last claim stored in oldDate; at zero it shows a zeroed
    /// label and the claim screen. Example: last claim at 10:00 and now 14:30 leaves 4:30:00, shown
    /// as 04:30:00 because each part below 10 gets a leading zero.
    /// </summary>
    public void CalculateReward()
    {
        TimeSpan timeLeft = fm.oldDate.AddHours(9f).Subtract(DateTime.Now);
        if (fm.oldDate.AddHours(9f) <= DateTime.Now)
        {
            rewardTxT.text = fm.words[2] + " : 00:00:00";
            rewardScreen.SetActive(true);
        }
        else
        {
            int tempHour = timeLeft.Hours;
            int tempMinute = timeLeft.Minutes;
            int tempSeconds = timeLeft.Seconds;
            string tempHourText = timeLeft.Hours.ToString();
            string tempMinuteText = timeLeft.Minutes.ToString();
            string tempSecondText = timeLeft.Seconds.ToString();
            if (tempHour >= 0 && tempHour < 10)
            {
                tempHourText = "0" + tempHour.ToString();
            }
            if (tempMinute >= 0 && tempMinute < 10)
            {
                tempMinuteText = "0" + tempMinute.ToString();
            }
            if (tempSeconds >= 0 && tempSeconds < 10)
            {
                tempSecondText = "0" + tempSeconds.ToString();
            }
            rewardTxT.text = fm.words[2] + " : " + tempHourText + ":" + tempMinuteText + ":" + tempSecondText;
        }

    }

    /// <summary>
    /// Grants 30 coins, updates both coin labels, and restarts the nine-hour countdown by setting
    /// oldDate to now before saving.
    /// </summary>
    public void RecieveReward()
    {
        fm.playSound(fm.tap);
        fm.coins += 30;
        coinsTxT.text = fm.coins.ToString();
        coinsShopTxT.text = fm.coins.ToString();
        rewardScreen.SetActive(false);
        fm.oldDate = DateTime.Now;
        fm.Save();
    }

    public void Languages()
    {
        fm.playSound(fm.tap);
        languagesMenu.SetActive(true);
    }

    public void OpenShop()
    {
        fm.playSound(fm.tap);
        if (fm.rewardBasedVideo.IsLoaded())
            rewardVidButton.interactable = true;
        else
        {
            rewardVidButton.interactable = false;
        }
        coinsShopTxT.text = fm.coins.ToString();
        shopMenu.SetActive(true);
        shopImage.sprite = shopNoNotification;
    }

    public void CloseShop()
    {
        fm.playSound(fm.tap);
        shopMenu.SetActive(false);
        coinsTxT.text = fm.coins.ToString();
        shopImage.sprite = shopNoNotification;
    }


    /// <summary>
    /// Rewards the social page visit with temporary no-ads, records when it was granted and marks
    /// the prompt as handled, then saves. It then opens the page and hides any banner already
    /// showing.
    /// </summary>
    public void RewardFBPageVisit()
    {
        fm.hasTempNoAds = true;
        fm.dateClickedLike = System.DateTime.Now;
        fm.checkedFacebook = true;
        fm.Save();
        CloseFBMenu();
        VisitFBPage();

        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add("fblikedforreward", 1);

        Analytics.CustomEvent("version1.1", eventParams);

        if (fm.bannerView != null)
        {
            fm.bannerView.Hide();
        }
        
    }

    public void VisitFBPage()
    {
        fm.playSound(fm.tap);

        StartCoroutine(OpenFacebookPage());




    }

    /// <summary>
    /// Tries the app link first and waits one second. If the game was paused in that time, the app
    /// is taken to have opened and the flag is cleared; otherwise the web page opens as a fallback.
    /// </summary>
    private IEnumerator OpenFacebookPage()
    {
        Application.OpenURL("fb://profile/000000000000000");
        yield return new WaitForSeconds(1);
        if(leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/ExampleGamePage");
        }
    }

    /// <summary>
    /// Declared without a parameter, so every pause callback, whether pausing or resuming, sets the
    /// flag.
    /// </summary>
    void OnApplicationPause()
    {
        leftApp = true;
    }


    public void PlayAd(string ad)
    {
        fm.playSound(fm.tap);
        fm.ShowRewardBasedVideo();
     
    }


    public void CloseOffer()
    {
        fm.playSound(fm.tap);
        offerMenu.SetActive(false);
    }

    public void OpenTutorial()
    {
        fm.playSound(fm.tap);
        // Always starts from the first image.
        tutorialImageIndex = 0;
        tutorialImage.sprite = tutorialImages[0];
        tutorialMenu.SetActive(true);       
    }

    public void TapTutorial()
    {
        fm.playSound(fm.tap);
        // Past the last image, the index wraps to 0, the finish event is sent and the menu closes.
        // With three images, a tap at index 2 gives 3, which wraps. The sprite is still set
        // afterwards, leaving image 0 ready.
        tutorialImageIndex += 1;
        if(tutorialImageIndex >= tutorialImages.Length)
        {
            tutorialImageIndex = 0;


            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("finishedTutorial", 1);

            Analytics.CustomEvent("version1.1", eventParams);

            CloseTutorial();
        }
        tutorialImage.sprite = tutorialImages[tutorialImageIndex];
    }
    public void CloseTutorial()
    {
        fm.playSound(fm.tap);
        tutorialMenu.SetActive(false);
    }

    
    public void OpenFBMenu()
    {
        fm.playSound(fm.tap);
        fbMenu.SetActive(true);
    }
    public void CloseFBMenu()
    {
        fm.playSound(fm.tap);
        // Marks the prompt as dismissed so Start no longer opens it; the flag is persisted only by
        // a later Save.
        fm.closedFacebook = true;
        fbMenu.SetActive(false);

    }

    public void OpenMusicMenu()
    {
        fm.playSound(fm.tap);
        musicMenu.SetActive(true);
    }

    public void CloseMusicMenu()
    {
        fm.playSound(fm.tap);
        musicMenu.SetActive(false);
    }
}

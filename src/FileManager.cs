using UnityEngine;
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;
using GoogleMobileAds.Api;

/// <summary>
/// Holds the saved player data, the sounds, the skin materials and the ads, as one object that
/// outlives scene reloads.
/// </summary>
public class FileManager : MonoBehaviour
{
    public static FileManager Instance;

    // Placeholder ad unit ids; the real ones come from the AdMob console.
    private const string bannerId = "YOUR_AD_UNIT_ID_BANNER";
    private const string interstitialId = "YOUR_AD_UNIT_ID_INTERSTITIAL";
    private const string rewardBasedVideoId = "YOUR_AD_UNIT_ID_REWARD_VIDEO";

    // Saved: the fields of SaveData are copied to and from these by name.
    public int coins;
    public int highscore;
    public int lastScore;
    public int timesPlayed;
    public int timesPlayedSinceAd;
    public bool soundOn;
    public int usedMusic;
    public int usedCircle;
    public int usedLockDot;
    public List<int> unlockedCircleIndexes;
    public List<int> unlockedLockDotIndexes;
    public bool hasPurchasedNoAds;
    public bool hasTempNoAds;
    public DateTime dateClickedLike;
    public DateTime oldDate;
    public bool rated;
    public bool closedRate;
    public bool closedFacebook;
    public bool checkedFacebook;
    public string language;

    public bool newHighscore;
    public string[] words;

    public AudioSource music;
    public AudioSource tap;
    public AudioSource point1;
    public AudioSource points2;
    public AudioSource pointsPerfect;
    public AudioSource purchase;

    public AudioClip tapClip;
    public AudioClip point1Clip;
    public AudioClip points2Clip;
    public AudioClip pointsPerfectClip;
    public AudioClip purchaseClip;
    public AudioClip originalTapClip;
    public AudioClip originalPoint1Clip;
    public AudioClip originalPoints2Clip;
    public AudioClip originalPointsPerfectClip;
    public AudioClip originalPurchaseClip;
    public AudioClip[] musicList;

    public Sprite soundOnSprite;
    public Sprite soundOffSprite;

    public Material circleMat;
    public Material dotMat;
    public Material lockDotMat;
    public Texture[] circle;
    public Texture[] dot;
    public Texture[] lockDot;

    public BannerView bannerView;
    public RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;

    /// <summary>
    /// The first FileManager lives across scene reloads; the one that a reloaded scene brings
    /// destroys itself.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            // Returning here keeps the duplicate from loading again and from adding a second pair
            // of handlers to the shared rewarded-video instance.
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        Load();

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardBasedVideoId);

        LoadWords();
        // usedCircle and usedLockDot index the skin arrays, so they must stay below the array
        // lengths (3 here).
        circleMat.mainTexture = circle[usedCircle];
        dotMat.mainTexture = dot[usedLockDot];
        lockDotMat.mainTexture = lockDot[usedLockDot];

        // usedMusic 0 means a random song.
        if (usedMusic == 0)
        {
            ChooseRandomSong();
        }
        else
        {
            music.clip = musicList[usedMusic];
            music.Play();
        }
        // The music keeps playing while muted, so turning sound on resumes it mid-song.
        music.mute = !soundOn;
    }

    string SavePath()
    {
        return Path.Combine(Application.persistentDataPath, "save.dat");
    }

    public void Save()
    {
        SaveData data = new SaveData();
        foreach (FieldInfo field in typeof(SaveData).GetFields())
        {
            // Every public SaveData field needs a FileManager field of the same name and type.
            // Otherwise GetField gives null, or SetValue throws.
            field.SetValue(data, typeof(FileManager).GetField(field.Name).GetValue(this));
        }
        // File.Create replaces the whole file each save.
        using (FileStream file = File.Create(SavePath()))
        {
            new XmlSerializer(typeof(SaveData)).Serialize(file, data);
        }
    }

    /// <summary>
    /// A new player starts with the defaults of SaveData. The temporary no-ads reward lapses 24
    /// hours after the page visit.
    /// </summary>
    public void Load()
    {
        SaveData data = new SaveData();
        // A new player has circle and dot 0 unlocked. A save file replaces these lists entirely.
        data.unlockedCircleIndexes = new List<int> { 0 };
        data.unlockedLockDotIndexes = new List<int> { 0 };
        if (File.Exists(SavePath()))
        {
            using (FileStream file = File.OpenRead(SavePath()))
            {
                data = (SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(file);
            }
        }
        foreach (FieldInfo field in typeof(SaveData).GetFields())
        {
            typeof(FileManager).GetField(field.Name).SetValue(this, field.GetValue(data));
        }
        // A visit at 10:00 keeps the reward until 10:00 the next day on the local clock. The lapse
        // is only stored at the next Save.
        if (hasTempNoAds && dateClickedLike.AddHours(24) <= DateTime.Now)
        {
            hasTempNoAds = false;
        }
    }

    void LoadWords()
    {
        // One entry per line. A '\r' before each '\n' stays at the end of its entry.
        words = Resources.Load<TextAsset>("Languages/" + language).text.Split('\n');
    }

    public void ChangeLanguage(string newLanguage)
    {
        playSound(tap);
        language = newLanguage;
        LoadWords();
        Save();
        MainMenu.Singleton.languagesMenu.SetActive(false);
    }

    public void playSound(AudioSource source)
    {
        if (soundOn)
        {
            source.Play();
        }
    }

    /// <summary>
    /// Entry 0 of musicList is the music menu's random choice, so the songs start at 1.
    /// </summary>
    public void ChooseRandomSong()
    {
        // The upper bound is exclusive, so with 3 entries this picks 1 or 2. The list needs at
        // least 2 entries.
        music.clip = musicList[UnityEngine.Random.Range(1, musicList.Length)];
        music.Play();
    }

    public void LoadAds()
    {
        // The banner is made once and kept. A still-loaded interstitial is kept rather than
        // replaced.
        if (bannerView == null)
        {
            bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        if (interstitial == null || !interstitial.IsLoaded())
        {
            interstitial = new InterstitialAd(interstitialId);
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }
    }

    public void StopLoadingAds()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
            interstitial = null;
        }
    }

    public void ShowInterstitial()
    {
        // An interstitial shows at most once per 3 plays. The counter resets only when one
        // actually shows, and is not saved here.
        if (timesPlayedSinceAd >= 3 && interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            timesPlayedSinceAd = 0;
        }
    }

    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    /// <summary>
    /// On the save-me screen the video revives the run; elsewhere (shop, offer screen) it pays
    /// 20 coins.
    /// </summary>
    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The save-me screen being active is the only sign that the reward is a revive.
        if (Controller.Singleton.saveMe.activeInHierarchy)
        {
            Controller.Singleton.saveMe.SetActive(false);
            Controller.Singleton.Respawn();
        }
        else
        {
            coins += 20;
            MainMenu.Singleton.coinsTxT.text = coins.ToString();
            MainMenu.Singleton.coinsShopTxT.text = coins.ToString();
            MainMenu.Singleton.offerMenu.SetActive(false);
            Save();
        }
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // The next video is requested as soon as one closes, so the next Show finds it ready.
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardBasedVideoId);
    }

    public void RestoreNoAds()
    {
        hasPurchasedNoAds = true;
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
        Save();
    }
}

/// <summary>
/// The player's data as save.dat holds it. The defaults are a new player's.
/// </summary>
[Serializable]
public class SaveData
{
    public int coins;
    public int highscore;
    public int lastScore;
    public int timesPlayed;
    public int timesPlayedSinceAd;
    public bool soundOn = true;
    public int usedMusic = 1;
    public int usedCircle;
    public int usedLockDot;
    public List<int> unlockedCircleIndexes;
    public List<int> unlockedLockDotIndexes;
    public bool hasPurchasedNoAds;
    public bool hasTempNoAds;
    public DateTime dateClickedLike;
    public DateTime oldDate = DateTime.MinValue;
    public bool rated;
    public bool closedRate;
    public bool closedFacebook;
    public bool checkedFacebook;
    public string language = "English";
}

// Scene 0, built in code as the Unity scene would hold it: every object that the scripts
// reference, named as they look them up, and inspector values chosen so that the game plays.
// Art and sound are named placeholders; the assets live across scene reloads, as Unity's do.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CompleteProject;

public static class Scene
{
    static Material circleMat, dotMat, lockDotMat;
    static Texture[] circles, dots, lockDots;
    static Sprite[] sprites, tutorial;
    static AudioClip[] clips, originals, songs;

    /// <summary>
    /// Assets are made here, outside Build, so every rebuild of the scene reuses the same
    /// materials, textures and clips. FileManager outlives reloads and keeps references to them.
    /// </summary>
    public static void Start()
    {
        circleMat = new Material { name = "CircleMat" };
        dotMat = new Material { name = "DotMat" };
        lockDotMat = new Material { name = "LockDotMat" };
        circles = Placeholders<Texture>("CircleSkin0", "CircleSkin1", "CircleSkin2");
        dots = Placeholders<Texture>("DotSkin0", "DotSkin1", "DotSkin2");
        lockDots = Placeholders<Texture>("LockDotSkin0", "LockDotSkin1", "LockDotSkin2");
        sprites = Placeholders<Sprite>("SoundOn", "SoundOff", "ShopNotification", "ShopNoNotification");
        tutorial = Placeholders<Sprite>("Tutorial0", "Tutorial1", "Tutorial2");
        clips = Placeholders<AudioClip>("Tap", "Point1", "Points2", "PointsPerfect", "Purchase");
        originals = Placeholders<AudioClip>("OriginalTap", "OriginalPoint1", "OriginalPoints2", "OriginalPointsPerfect", "OriginalPurchase");
        songs = Placeholders<AudioClip>("RandomSong", "OriginalSong", "AnotherSong");
        Engine.Load(Build);
        Engine.Frame();
    }

    /// <summary>
    /// One asset per name, in the given order. Build reads these arrays by index, so the order is
    /// part of the contract.
    /// </summary>
    static T[] Placeholders<T>(params string[] names) where T : UnityEngine.Object, new()
    {
        return names.Select(name => new T { name = name }).ToArray();
    }

    static GameObject Node(string name, GameObject parent, bool active = true)
    {
        GameObject node = new GameObject(name);
        // Passing false keeps the new node's local transform as it is, so children of a ring
        // scaled 5 scale with it. Passing true would give them local scale 0.2 to stay at world
        // size.
        if (parent != null) node.transform.SetParent(parent.transform, false);
        node.SetActive(active);
        return node;
    }

    static Text Label(string name, GameObject parent, bool active = true)
    {
        return Node(name, parent, active).AddComponent<Text>();
    }

    static Image Picture(string name, GameObject parent)
    {
        return Node(name, parent).AddComponent<Image>();
    }

    static Button Clickable(string name, GameObject parent, Action onClick)
    {
        Button button = Picture(name, parent).gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static AudioSource Sound(string name, GameObject parent, AudioClip clip, float volume, float pitch = 1)
    {
        AudioSource source = Node(name, parent).AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        return source;
    }

    // A dot on the ring's radius, at an angle from the top; a radius gives it a trigger collider.
    static GameObject Dot(string name, GameObject parent, float degrees, float radius = 0)
    {
        GameObject dot = Node(name, parent);
        double angle = degrees * Math.PI / 180;
        // 0.5 is the radius in ring units, with 0 degrees at the top and positive angles going
        // anticlockwise. 30 gives (-0.25, 0.433) and -30 gives (0.25, 0.433).
        dot.transform.localPosition = new Vector3((float)(-0.5 * Math.Sin(angle)), (float)(0.5 * Math.Cos(angle)), 0);
        // The default radius 0 adds no collider.
        if (radius > 0)
        {
            CircleCollider2D collider = dot.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            collider.isTrigger = true;
        }
        return dot;
    }

    static GameObject Ring(string name, float scale)
    {
        GameObject ring = Node(name, null);
        ring.transform.localScale = new Vector3(scale, scale, scale);
        // All rings share circleMat, so a texture that FileManager sets on it shows on every ring.
        ring.AddComponent<Renderer>().material = circleMat;
        return ring;
    }

    static DotCollider Collider(string name, GameObject parent, float radius, int points)
    {
        // Scoring colliders start inactive.
        GameObject node = Node(name, parent, false);
        CircleCollider2D collider = node.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = true;
        DotCollider dotCollider = node.AddComponent<DotCollider>();
        dotCollider.points = points;
        return dotCollider;
    }

    static void Build()
    {
        GameObject files = Node("FileManager", null);
        FileManager fm = files.AddComponent<FileManager>();
        // Each source starts on the original clip. Index i of clips and of originals is the same
        // sound: Tap, Point1, Points2, PointsPerfect, Purchase.
        fm.music = Sound("Music", files, songs[1], 0.15f);
        fm.tap = Sound("Tap", files, originals[0], 0.4f);
        fm.point1 = Sound("Point1", files, originals[1], 0.5f, 0.59f);
        fm.points2 = Sound("Points2", files, originals[2], 1);
        fm.pointsPerfect = Sound("PointsPerfect", files, originals[3], 1);
        fm.purchase = Sound("Purchase", files, originals[4], 1);
        fm.tapClip = clips[0];
        fm.point1Clip = clips[1];
        fm.points2Clip = clips[2];
        fm.pointsPerfectClip = clips[3];
        fm.purchaseClip = clips[4];
        fm.originalTapClip = originals[0];
        fm.originalPoint1Clip = originals[1];
        fm.originalPoints2Clip = originals[2];
        fm.originalPointsPerfectClip = originals[3];
        fm.originalPurchaseClip = originals[4];
        fm.musicList = songs;
        fm.soundOnSprite = sprites[0];
        fm.soundOffSprite = sprites[1];
        fm.circleMat = circleMat;
        fm.dotMat = dotMat;
        fm.lockDotMat = lockDotMat;
        fm.circle = circles;
        fm.dot = dots;
        fm.lockDot = lockDots;

        Node("SocialAPI", null).AddComponent<SocialAPI>();
        Purchaser purchaser = Node("Purchaser", null).AddComponent<Purchaser>();
        FaZeBook faceBook = Node("FaZeBook", null).AddComponent<FaZeBook>();
        faceBook.topMessage = "My best is ";
        faceBook.midMessage = "Lock the dot on the target";
        faceBook.botMessage = "Can you beat it?";
        faceBook.appLink = "https://example.com/game";
        faceBook.imageLink = "https://example.com/game.png";

        Controller co = Node("Controller", null).AddComponent<Controller>();
        co.startingPoints2Pitch = co.originalPitch = 1;
        co.incrementalPoint2Pitch = co.originalIncrPitch = 0.1f;
        co.newPitch = 0.8f;
        co.newIncrPitch = 0.05f;
        co.targetMat = dotMat;
        co.movingCircleMat = lockDotMat;
        co.alphaChangeSpeed = 0.05f;
        co.alphaValue = 1;
        co.speed = co.startSpeed = 4;
        co.enemySpeed = co.enemyStartSpeed = 2;
        co.scaleSpeed = 0.05f;
        co.nextScale = 4.9f;
        co.newLevelScale = 7;
        co.firstLevelSpeedModifier = 1;
        co.secondLevelSpeedModifier = 0.5f;
        co.thirdLevelSpeedModifier = 0.5f;
        co.hardSpeedModifier = 0.25f;
        co.firstLevelMaxSpeed = 5;
        co.secondLevelMaxSpeed = 6;
        co.thirdLevelMaxSpeed = 7;
        co.maxSpeed = 8;
        co.enemySecondMaxSpeed = 3;
        co.enemyMaxSpeed = 4;
        co.colorSteps = 5;
        co.musicSpeed = 8;

        // The ring holds the moving dot's pivot and the target; the dots sit on its radius.
        GameObject ring = Ring("Circle", 5);
        co.currentCircle = co.bottomCircle = ring;
        // newLevelScale must be set before this line, since the prefab ring is built at that
        // scale, here 7.
        co.circlePrefab = Engine.Prefab(Ring("Circle", co.newLevelScale));
        GameObject pivot = Node("Pivot", ring);
        // The moving dot starts at the top with no collider of its own. It scores through the two
        // child colliders below.
        co.movingCircle = Dot("MovingDot", pivot, 0);
        co.movingCircle.AddComponent<RotatingCircle>();
        // The centre collider, radius 0.01, is worth 2 points. The wider one, radius 0.06, is
        // worth 1.
        DotCollider centre = Collider("CenterCollRot", co.movingCircle, 0.01f, 2);
        centre.nextCollider = Collider("CollRot", co.movingCircle, 0.06f, 1).gameObject;
        co.dotL = Dot("DotL", pivot, -30);
        co.dotR = Dot("DotR", pivot, 30);
        co.twoDots = Dot("TwoDots", pivot, 15);
        co.twoDots.SetActive(false);
        co.targetCircle = Node("Target", ring);
        co.threeTargets = Node("ThreeTargets", co.targetCircle);
        Dot("Target1", co.threeTargets, -30, 0.05f);
        Dot("Target2", co.threeTargets, 0, 0.05f);
        Dot("Target3", co.threeTargets, 30, 0.05f);
        // Only ThreeTargets is active at the start. The two- and one-target sets begin hidden.
        co.twoTargets = Node("TwoTargets", co.targetCircle, false);
        Dot("TwoTarget1", co.twoTargets, -15, 0.05f);
        Dot("TwoTarget2", co.twoTargets, 15, 0.05f);
        co.oneTarget = Node("OneTarget", co.targetCircle, false);
        Dot("OneTargetDot", co.oneTarget, 0, 0.05f);

        GameObject hud = Node("GameCanvas", null);
        co.scoreTxT = Label("Score", hud);
        co.scorePlusTxT = Label("ScorePlus", hud, false);
        co.scorePlusTxT.gameObject.AddComponent<Points>().speed = 0.02f;
        GameObject coinsBg = Node("CoinsBg", hud, false);
        co.coinsCounterBG = Picture("CoinsCounterBG", coinsBg);
        co.coinsCounter = Picture("CoinsCounter", coinsBg);
        // A fill of 0 starts the coin counter empty, and "show" prints it as fill 0.
        co.coinsCounter.fillAmount = 0;
        co.scalingCoin = Picture("ScalingCoin", coinsBg);
        co.scalingCoin.gameObject.SetActive(false);
        co.coinPlusTxT = Label("CoinPlus", coinsBg, false);
        co.coinPlusTxT.text = "+1";
        co.coinPlusTxT.gameObject.AddComponent<Points>().speed = 0.02f;
        co.saveMe = Node("SaveMe", hud, false);
        Picture("SaveMeTimer", co.saveMe).gameObject.AddComponent<SaveMeTimer>().timeInSecs = 5;
        co.totalCoinsTxT = Label("TotalCoins", co.saveMe);
        Clickable("PayAndSave", co.saveMe, co.PayAndSave);
        co.rewardVidRespawnButton = Clickable("WatchVideo", co.saveMe, co.WatchVid);
        Clickable("NoThanks", co.saveMe, co.CancelRespawn);

        MainMenu menu = Node("MainMenu", null).AddComponent<MainMenu>();
        menu.controller = co.gameObject;
        menu.coinsBg = coinsBg;
        menu.mainMenuLockDot = Node("MenuDots", null);
        MainMenuLockDot rotating = Dot("RotatingDot", menu.mainMenuLockDot, 0).AddComponent<MainMenuLockDot>();
        rotating.co = co;
        Dot("BouncingDot", menu.mainMenuLockDot, 180).AddComponent<MainMenuLockDot>();

        GameObject canvas = menu.mainMenuCanvas = Node("MainMenuCanvas", null);
        menu.highscoreTxT = Label("Highscore", canvas);
        menu.coinsTxT = Label("Coins", canvas);
        menu.rewardTxT = Label("RewardTimer", canvas);
        Clickable("Play", canvas, menu.PlayButton);
        menu.soundImage = Clickable("Sound", canvas, menu.SoundButton).GetComponent<Image>();
        menu.shopImage = Clickable("Shop", canvas, menu.OpenShop).GetComponent<Image>();
        menu.shopNotification = sprites[2];
        menu.shopNoNotification = sprites[3];
        menu.language = Clickable("Languages", canvas, menu.Languages).GetComponent<Image>();
        Clickable("Music", canvas, menu.OpenMusicMenu);
        Clickable("Tutorial", canvas, menu.OpenTutorial);
        Clickable("Facebook", canvas, menu.OpenFBMenu);
        Clickable("Share", canvas, faceBook.Share);
        Clickable("Invite", canvas, faceBook.InviteFriends);
        Clickable("FacebookPage", canvas, menu.VisitFBPage);

        menu.rewardScreen = Node("RewardScreen", canvas, false);
        Clickable("Claim", menu.rewardScreen, menu.RecieveReward);

        menu.languagesMenu = Node("LanguagesMenu", canvas, false);
        Clickable("English", menu.languagesMenu, () => FileManager.Instance.ChangeLanguage("English"));
        Clickable("Spanish", menu.languagesMenu, () => FileManager.Instance.ChangeLanguage("Spanish"));

        menu.shopMenu = Node("ShopMenu", canvas, false);
        menu.coinsShopTxT = Label("ShopCoins", menu.shopMenu);
        for (int i = 0; i < 3; i++)
        {
            ShopItem("Circle" + i, menu.shopMenu, i);
            ShopItem("Dot" + i, menu.shopMenu, i);
        }
        Clickable("CloseShop", menu.shopMenu, menu.CloseShop);
        menu.rewardVidButton = Clickable("ShopVideo", menu.shopMenu, () => menu.PlayAd("shop"));
        Clickable("Buy1000Coins", menu.shopMenu, purchaser.Buy1000Coins);
        Clickable("BuyNoAds", menu.shopMenu, purchaser.BuyNoAds);
        Clickable("Restore", menu.shopMenu, purchaser.RestorePurchases);

        menu.offerMenu = Node("OfferScreen", canvas, false);
        Picture("OfferTimer", menu.offerMenu).gameObject.AddComponent<SaveMeTimer>().timeInSecs = 5;
        menu.rewardVidOfferButton = Clickable("OfferVideo", menu.offerMenu, () => menu.PlayAd("offer"));
        Clickable("CloseOffer", menu.offerMenu, menu.CloseOffer);

        menu.rateMenu = Node("RateMenu", canvas, false);
        Rate rate = menu.rateMenu.AddComponent<Rate>();
        rate.androidUrl = "market://details?id=com.example.game";
        rate.iosURL = "itms-apps://itunes.apple.com/app/id000000000";
        rate.otherURL = "https://example.com/game";
        Clickable("RateUs", menu.rateMenu, rate.RateUs);
        Clickable("NotNow", menu.rateMenu, rate.Cancel);

        menu.fbMenu = Node("FacebookMenu", canvas, false);
        Clickable("VisitPage", menu.fbMenu, menu.RewardFBPageVisit);
        Clickable("SharePage", menu.fbMenu, faceBook.SharePageForReward);
        Clickable("CloseFacebook", menu.fbMenu, menu.CloseFBMenu);

        menu.musicMenu = Node("MusicMenu", canvas, false);
        // Button i chooses musicList entry i, so these names follow the order of songs.
        string[] songButtons = { "RandomSong", "OriginalSong", "AnotherSong" };
        for (int i = 0; i < songButtons.Length; i++)
        {
            // The listener is added only after the MusicMenuController exists, because SelectSong
            // belongs to it.
            Button song = Clickable(songButtons[i], menu.musicMenu, null);
            MusicMenuController choice = song.gameObject.AddComponent<MusicMenuController>();
            choice.index = i;
            song.onClick.AddListener(choice.SelectSong);
        }
        Clickable("CloseMusic", menu.musicMenu, menu.CloseMusicMenu);

        menu.tutorialMenu = Node("TutorialMenu", canvas, false);
        menu.tutorialImages = tutorial;
        menu.tutorialImage = Clickable("TutorialImage", menu.tutorialMenu, menu.TapTutorial).GetComponent<Image>();
        Clickable("CloseTutorial", menu.tutorialMenu, menu.CloseTutorial);
    }

    static void ShopItem(string name, GameObject shop, int index)
    {
        Button item = Clickable(name, shop, null);
        Shop choice = item.gameObject.AddComponent<Shop>();
        choice.index = index;
        // Prices are 0, 50 and 100. Index 0 costs nothing and is also the one a new player has
        // unlocked.
        choice.price = index * 50;
        choice.priceTxT = Label(name + "Price", item.gameObject);
        item.onClick.AddListener(choice.BuySelect);
    }
}

using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a new player would, with its save folder in a fresh temporary folder.
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Console.SetOut(log);
        RewardBasedVideoAd.available = true;
        StandInStore.approveNextPurchase = false;
        Restart();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    protected static FileManager fm => FileManager.Instance;
    protected static Controller co => Controller.Singleton;
    protected string Log => log.ToString();
    protected string SaveFile => File.ReadAllText(Path.Combine(folder, "save.dat"));

    // The app closed and started again on the same save.
    protected void Restart()
    {
        log.GetStringBuilder().Clear();
        Engine.Reset();
        Scene.Start();
    }

    // The test's own change to the player's data, saved, then a restart.
    protected void SaveAndRestart()
    {
        fm.Save();
        Restart();
    }

    protected static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);
    protected static string Label(string name) => Find(name).GetComponent<Text>().text;
    protected static bool Shown(string name) => Find(name).activeInHierarchy;
    protected static void Click(string name) => Assert.StartsWith("Clicked", Program.Click(name));
    protected static void Wait(float seconds) => Program.Wait(seconds);

    // The distance from the moving dot to the nearest target dot, in world units.
    protected static float Gap() => Engine.Objects
        .Where(o => o.activeInHierarchy && o.name.Contains("Target") && o.GetComponent<CircleCollider2D>() != null)
        .Min(o => (o.transform.position - co.movingCircle.transform.position).magnitude);

    // Waits for the moving dot to come within [near, far] of a target, taps, and lets the verdict come.
    protected static void TapAt(float near, float far)
    {
        for (int i = 0; i < 2000 && (Gap() < near || Gap() > far); i++) Engine.Frame();
        Program.Press("mouse0");
        Wait(0.1f);
    }

    protected void StartGame()
    {
        Click("Play");
        Wait(0.1f);
    }

    protected void LoseRun()
    {
        TapAt(0.8f, 100);
        Assert.True(co.saveMe.activeSelf);
        Click("NoThanks");
    }
}

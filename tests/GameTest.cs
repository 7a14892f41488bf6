/*
 * Base class of every test. Each instance gets a fresh temporary folder named by a GUID and
 * published through WORDSEARCH_DEVICE, and it resets the engine and the rewarded-video singleton.
 * Dispose resets the engine again and deletes the folder. The helpers boot the host, read its text
 * dump and click named buttons, each followed by a run of game seconds. The assembly attribute
 * runs the tests one at a time, because they share the static hosts and the environment variable.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new device: its own folder, the game booted from scene 0 as the host does.
public abstract class GameTest : IDisposable
{
    protected readonly string device = Path.Combine(Path.GetTempPath(), "wordsearch-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("WORDSEARCH_DEVICE", device);
        GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
        EngineHost.Reset();
    }

    protected void Boot(float seconds = 1)
    {
        Host.Boot();
        Host.Run(seconds);
    }

    protected static string Look()
    {
        return Host.Look();
    }

    protected static void Click(string name, float seconds = 1)
    {
        // On failure, the message lists the current screen so the missing button can be seen.
        Assert.True(Host.Click(name), "no button " + name + " in\n" + Host.Look());
        Host.Run(seconds);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        // An IOException while deleting is swallowed, so cleanup does not fail the test.
        try { Directory.Delete(device, true); } catch (IOException) { }
    }
}

using System;
using System.IO;
using AppodealAds.Unity.Api;
using GooglePlayGames;
using Notifications;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new player with its own empty save folder, the scenes of the example and
/// fresh stand-ins, and drives the game with the engine stand-in's frames, clicks and taps.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string c_score = "HUD/m_scoreWindow/";

    protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        StandInStore.Reset();
        Appodeal.Reset();
        Social.Reset();
        PlayGamesPlatform.Reset();
        LocalNotifications.Clear();
        Directory.CreateDirectory(m_dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_dataPath);
        Scenes.Register();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(m_dataPath, true);
    }

    /// <summary>
    /// Writes a save file before the game starts, as a player of earlier sessions would have it.
    /// </summary>
    protected void WriteSave(Action<PlayerData> edit)
    {
        PlayerData data = new PlayerData();
        data.m_nVersion = 8;
        edit(data);
#pragma warning disable SYSLIB0011
        using (FileStream file = File.Create(Path.Combine(m_dataPath, "plumber3.para")))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, data);
#pragma warning restore SYSLIB0011
    }

    /// <summary>
    /// A player past the tutorial (every feature on) whose daily reward was claimed just now, with
    /// the levels up to nLastUnlocked open; edit changes the save further.
    /// </summary>
    protected void WritePlayer(int nLastUnlocked, Action<PlayerData> edit = null)
    {
        WriteSave(data =>
        {
            // Past the last of the tutorial's six steps.
            data.m_TutorialState = 6;
            data.m_nDRLastTime = DateTime.Now.ToBinary();
            data.m_nLastLevelUnlocked = nLastUnlocked;
            for (int i = 0; i <= nLastUnlocked; i++)
                data.m_nLevelStars[i].m_bIsUnlocked = true;
            edit?.Invoke(data);
        });
    }

    protected static GameManager Game { get { return GameManager.s_gameManager; } }

    protected static GameObject Find(string path)
    {
        GameObject go = EngineHost.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    protected static void Click(string path)
    {
        Assert.True(EngineHost.Click(Find(path).GetComponent<Button>()), "not shown: " + path);
        EngineHost.RunSeconds(0.1f);
    }

    protected static void Tap(string duct, int nTimes = 1)
    {
        for (int i = 0; i < nTimes; i++)
        {
            EngineHost.Tap(Find("Grid/" + duct));
            EngineHost.RunSeconds(0.4f);
        }
    }

    protected static void Wait(float fSeconds)
    {
        EngineHost.RunSeconds(fSeconds);
    }

    protected static string TextAt(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    protected static bool Shown(string path)
    {
        return Find(path).activeInHierarchy;
    }

    protected static string[] Sounds()
    {
        return SoundManager.s_soundManager.m_source.Played.ToArray();
    }

    /// <summary>
    /// Starts the game and opens the map.
    /// </summary>
    protected static void OpenMap()
    {
        Scenes.Start();
        Click("Home/m_playButton");
        Wait(0.5f);
    }

    /// <summary>
    /// From the map, loads level nLevel (0-based, a stop of the first block) and waits for the
    /// camera pan to end.
    /// </summary>
    protected static void PlayLevel(int nLevel)
    {
        Click(StopPath(nLevel) + "/m_levelDisplay");
        Wait(2f);
    }

    protected static string StopPath(int nLevel)
    {
        int[] partSizes = { 7, 6, 6, 6 };
        int nPart = 0;
        int nFirst = 0;
        while (nLevel >= nFirst + partSizes[nPart])
        {
            nFirst += partSizes[nPart];
            nPart++;
        }
        return "Map/m_ductGrid/Part" + nPart + "/Level" + nLevel;
    }

    /// <summary>
    /// Solves level 0 at three stars: the cheapest route.
    /// </summary>
    protected static void SolveLevel0()
    {
        Tap("Duct33");
        Tap("Duct41");
        Tap("Duct36");
    }
}

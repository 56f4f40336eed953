using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the three scene builders with the engine stand-in, loads scene 0 and runs
/// frames, taking the player's input as typed commands, one a line.
/// </summary>
public static class Program
{
    const float c_fFrame = 1f / 30f;

    public static void Main()
    {
        Scenes.Register();
        Scenes.Start();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                if (!Run(line.Trim()))
                    break;
            }
            catch (Exception e)
            {
                // As the engine logs a script's exception and goes on with the next frame.
                Console.WriteLine("[error] " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    /// <summary>
    /// Runs one typed command and the frames that follow it; false ends the game.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;

        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "click":
            {
                GameObject go = EngineHost.Find(arg);
                Button button = go ? go.GetComponent<Button>() : null;
                if (!button)
                    Console.WriteLine("no button at " + arg);
                else if (!EngineHost.Click(button))
                    Console.WriteLine("the button " + arg + " is not shown");
                EngineHost.RunSeconds(0.1f, c_fFrame);
            }
            break;
            case "tap":
            {
                GameObject go = EngineHost.Find(arg);
                if (!go)
                    Console.WriteLine("no object at " + arg);
                else if (!EngineHost.Tap(go))
                    Console.WriteLine("the object " + arg + " is not shown");
                EngineHost.RunSeconds(0.1f, c_fFrame);
            }
            break;
            case "drag":
                Drag(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "wait":
                EngineHost.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture), c_fFrame);
                break;
            case "editor":
                Editor(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                break;
            case "screen":
                Console.Write(Scenes.ScreenText());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: click PATH, tap PATH, drag DX, wait SECONDS, screen, editor LEVEL [TYPE], quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// The level editor's calls, made in the level scene: loads consecutive levels from the first
    /// one named into the grid's slots (TYPE eLevelDouble, eLevelTriple or eLevelQuadruple), writes
    /// each to the save folder and writes the loaded strings under Application.dataPath.
    /// </summary>
    static void Editor(string[] words)
    {
        GameConfigurator config = GameConfigurator.s_gameConfig;
        if (!config || words.Length == 0)
        {
            Console.WriteLine("editor LEVEL [TYPE] works in a level");
            return;
        }

        config.m_nLevelNo = int.Parse(words[0], CultureInfo.InvariantCulture);
        config.m_eLevelType = words.Length > 1 ? Enum.Parse<GameConfigurator.eLevelType>(words[1]) : GameConfigurator.eLevelType.eLevelDouble;
        config.LoadLevelEditor();
        for (int i = 0; i < config.m_levelData.Length; i++)
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, "level" + (config.m_nLevelNo + i) + ".xml");
            config.m_levelData[i].Save(path);
            Console.WriteLine("wrote " + path);
        }
        GameManager.s_gameManager.LocalMGR.SaveLocalizedText("plumberStrings");
        Console.WriteLine("wrote " + System.IO.Path.Combine(Application.dataPath, "Resources", "plumberStrings.xml"));
        EngineHost.RunSeconds(0.1f, c_fFrame);
    }

    /// <summary>
    /// Drags the map horizontally by dx screen pixels over a quarter of a second, then lets go.
    /// </summary>
    static void Drag(float dx)
    {
        Vector2 pos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        EngineHost.MouseDown(pos);
        EngineHost.Step(c_fFrame);
        for (int i = 1; i <= 8; i++)
        {
            EngineHost.MouseMove(new Vector2(pos.x + dx * i / 8f, pos.y));
            EngineHost.Step(c_fFrame);
        }
        EngineHost.MouseUp();
        EngineHost.RunSeconds(0.5f, c_fFrame);
    }
}

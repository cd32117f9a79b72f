/*
 * Drives the game from a console. It picks a save folder, seeds the random generator, registers
 * the scene catalog and starts one scene. It then reads commands line by line and runs each
 * through Run against the Engine. It returns 1 when the start argument is missing, and 0 once
 * input ends and the engine is unloaded.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Console host: starts a scene, then plays the commands read from standard input.
/// Usage: Host [--data DIR] START, START being a scene index or name, "level N" or "shop N".
/// </summary>
public static class Program
{
    private const string Usage = "commands: click NAME | wait SECONDS | key KEY | look [NAME] | post NAME [NUMBER] | upgrade OBJECT NAME LEVEL";

    public static int Main(string[] args)
    {
        // Saves go to a save folder under the working directory unless --data names another; first
        // then points past the two option words.
        string data = Path.Combine(Directory.GetCurrentDirectory(), "save");
        int first = 0;
        if (args.Length > 1 && args[0] == "--data")
        {
            data = args[1];
            first = 2;
        }
        // Catches both an empty argument list and --data DIR with nothing after it.
        if (args.Length <= first)
        {
            Console.WriteLine("usage: Host [--data DIR] SCENE | level N | shop N");
            return 1;
        }
        // The data folder is created and set as persistentDataPath before any scene is registered
        // or started.
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        // A fixed seed makes Random produce the same sequence on every run, so a command script
        // replays the same way.
        UnityEngine.Random.InitState(1);
        SceneCatalog.RegisterAll();

        string start = args[first];
        // level and shop need a number; without one, the word falls through and is tried as a
        // scene name. int.Parse throws on a non-integer N.
        if ((start == "level" || start == "shop") && args.Length > first + 1)
        {
            int number = int.Parse(args[first + 1], CultureInfo.InvariantCulture);
            // Scene 0 is started first so that a Globals object with a TransitionManager, which
            // every catalog scene builds, exists before LoadLevel or GoShop is called on its
            // instance.
            Engine.StartScene(0);
            if (start == "level")
            {
                GlobalSingletonBehaviour<TransitionManager>.I.LoadLevel(number);
            }
            else
            {
                GlobalSingletonBehaviour<TransitionManager>.I.GoShop(number);
            }
        }
        else if (int.TryParse(start, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index))
        {
            Engine.StartScene(index);
        }
        else
        {
            Engine.StartScene(start);
        }
        // Runs a tenth of a second of the start scene before the first command is read.
        Engine.Run(0.1f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped; every other line is echoed with >
            // before it runs.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Run(line);
        }
        Engine.Unload();
        return 0;
    }

    private static void Run(string line)
    {
        // The command is the text before the first space. argument keeps the trimmed rest, and
        // words splits that on spaces, dropping empty entries.
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string argument = space < 0 ? null : line.Substring(space + 1).Trim();
        string[] words = argument == null ? new string[0] : argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int number = 0;
        // A case whose when-guard fails, such as wait with a non-number or click with no name,
        // falls to default and prints Usage.
        switch (command)
        {
            case "click" when argument != null:
                if (!Engine.Click(argument))
                {
                    // A failed click tells apart a name with no active object from one that was
                    // found but cannot be pressed.
                    Console.WriteLine(Engine.FindClickable(argument) == null ? "no active object " + argument : "cannot press " + argument);
                }
                break;
            case "wait" when argument != null && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                break;
            case "key" when argument != null && Enum.TryParse(argument, true, out KeyCode key):
                Engine.PressKey(key);
                // One frame runs right after the key press, so the press is handled within this
                // command.
                Engine.Frame();
                break;
            case "look":
                Console.WriteLine(Engine.Look(argument));
                break;
            // The posts and calls of the game's parts that are not here: the shop's panels, the firework.
            case "post" when words.Length == 1 || words.Length == 2 && int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out number):
                NotificationCenter.DefaultCenter().PostNotification(null, words[0], words.Length == 2 ? (object)number : null);
                break;
            case "upgrade" when words.Length == 3 && int.TryParse(words[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out number):
                // The object is found by name and must have a component implementing
                // IUpgradeObject. For example, upgrade OBJ NAME 2 shows the upgrade NAME at level
                // 2 on it.
                IUpgradeObject upgradeObject = GameObject.Find(words[0])?.GetComponent<IUpgradeObject>();
                if (upgradeObject == null)
                {
                    Console.WriteLine("no upgrade object " + words[0]);
                    break;
                }
                upgradeObject.ShowUpgrade(new UpgradeValue(words[1], number));
                break;
            default:
                Console.WriteLine(Usage);
                break;
        }
    }
}

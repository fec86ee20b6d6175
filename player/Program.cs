// The host's part: starts the game as Unity would (a boot object holding Game), runs its frames at real time and
// reads the player's commands from standard input, acting as the game's screen and touch (see README.md). The tests drive
// the game through the same commands: Boot(), then Run(command), unpaced (Paced = false), with Out captured.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Player entry point
/// </summary>
public static class Program
{
    /// <summary>
    /// Filled by the reader thread and drained by the main loop, so reading standard input never
    /// holds up the frames.
    /// </summary>
    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static long frames;

    /// <summary>
    /// Frames run at real time (the player); when false, `wait` runs its frames at once (the tests)
    /// </summary>
    public static bool Paced { get; set; } = true;

    /// <summary>
    /// Where the commands write (`show`, the echo of each command); the console when null
    /// </summary>
    public static TextWriter Out { get; set; }

    public static int Main(string[] args)
    {
        // UTF-8 without a byte order mark, so the output begins with the first printed line.
        Console.OutputEncoding = new UTF8Encoding(false);
        Engine.PersistentDataPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "tapgame-player");
        Directory.CreateDirectory(Engine.PersistentDataPath);
        // A background thread, so a ReadLine still waiting does not keep the process alive.
        new Thread(ReadCommands) { IsBackground = true }.Start();

        Boot();
        while (!Engine.QuitRequested)
        {
            string command;
            // Non-blocking: at most one command per pass, and a frame runs whether or not a
            // command arrived.
            if (commands.TryTake(out command))
            {
                if (!Run(command.Trim()))
                {
                    break;
                }
            }
            Frame();
        }
        // the app's process ends here, as a quitting Unity app's does (the game's network threads are foreground threads)
        Environment.Exit(0);
        // Never reached; the compiler does not know that Environment.Exit does not return, so the
        // method still needs it.
        return 0;
    }

    /// <summary>
    /// Starts the game as Unity would: the boot object holding the game's start class
    /// </summary>
    public static void Boot()
    {
        new GameObject("Game").AddComponent<Game>();
    }

    static void ReadCommands()
    {
        Console.InputEncoding = new UTF8Encoding(false);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            commands.Add(line);
        }
        // End of input counts as quit, so a piped script ends the player when the script ends.
        commands.Add("quit");
    }

    /// <summary>
    /// One frame, paced at real time (when Paced)
    /// </summary>
    public static void Frame()
    {
        Engine.Frame();
        frames++;
        if (!Paced)
        {
            return;
        }
        // How far the frame schedule is ahead of the wall clock. With a DeltaTime of 0.02, after
        // 50 frames the schedule is at 1000 ms; at 940 ms elapsed it sleeps 60. When behind it
        // does not sleep, so frames run back to back until they catch up.
        int ahead = (int)(frames * Engine.DeltaTime * 1000 - clock.ElapsedMilliseconds);
        if (ahead > 0)
        {
            Thread.Sleep(ahead);
        }
    }

    /// <summary>
    /// Runs one command (false for quit); only `wait` and `press` run frames
    /// </summary>
    public static bool Run(string command)
    {
        // Blank lines and # comments return before the echo, so they never appear in Out.
        if (command.Length == 0 || command.StartsWith("#"))
        {
            return true;
        }
        Print("> " + command);
        // Splits only at the first space: the command word, then everything after it as one
        // argument.
        string[] words = command.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "click":
                Act(rest, UICamera.Click);
                break;
            case "press":
                // The seconds follow the last space, so the path itself may hold spaces, as in
                // "press Panel/Ok Button 0.5".
                int cut = rest.LastIndexOf(' ');
                float held;
                // Invariant culture, so "0.5" parses the same under any locale; AllowThousands
                // also lets "1,000" through.
                if (cut < 0 || !float.TryParse(rest.Substring(cut + 1), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out held))
                {
                    Print("bad command: " + command);
                    break;
                }
                Act(rest.Substring(0, cut), go =>
                {
                    UICamera.Press(go, true);
                    Wait(held);
                    UICamera.Press(go, false);
                });
                break;
            case "type":
                // Here the first space ends the path, so the path cannot hold spaces but the text
                // can; with no text an empty string is typed.
                string[] pathText = rest.Split(new[] { ' ' }, 2);
                Act(pathText[0], go => UICamera.Type(go, pathText.Length > 1 ? pathText[1] : string.Empty));
                break;
            case "tap":
                // Taps the centre of the screen, not a named object.
                Engine.Tap(new Vector3(Engine.ScreenWidth / 2f, Engine.ScreenHeight / 2f, 0f));
                break;
            case "key":
                KeyCode key;
                // Case is ignored, so "escape" finds KeyCode.Escape; Enum.TryParse also accepts a
                // number string.
                if (!Enum.TryParse(rest, true, out key))
                {
                    Print("bad command: " + command);
                    break;
                }
                Engine.PressKey(key);
                break;
            case "wait":
                float seconds;
                if (!float.TryParse(rest, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out seconds))
                {
                    Print("bad command: " + command);
                    break;
                }
                Wait(seconds);
                break;
            case "show":
                Show(rest);
                break;
            case "quit":
                return false;
            default:
                Print("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    static void Print(string line)
    {
        (Out ?? Console.Out).WriteLine(line);
    }

    static void Wait(float seconds)
    {
        // Runs frames of DeltaTime each until the seconds are covered. 0.1 s at 0.02 runs about 5
        // frames, and the float sum can add one more. Zero or a negative value runs none, and a
        // quit stops it early.
        for (float t = 0f; t < seconds && !Engine.QuitRequested; t += Engine.DeltaTime)
        {
            Frame();
        }
    }

    /// <summary>
    /// The active object whose hierarchy path ends with the given path; "PATH/..": the parent of the object at PATH (a row
    /// among rows of the same name, by the child that tells it apart); "PATH[N]": the Nth (from 1, in the order of `show`)
    /// of the objects at PATH (rows that no child tells apart, such as tabs)
    /// </summary>
    static GameObject Find(string path)
    {
        // "PATH/.." resolves PATH first and returns its parent; null when PATH is not found or is
        // a root.
        if (path.EndsWith("/.."))
        {
            GameObject child = Find(path.Substring(0, path.Length - 3));
            return child == null || child.transform.parent == null ? null : child.transform.parent.gameObject;
        }
        int index = path.LastIndexOf('[');
        int nth;
        // index > 0 keeps a path that starts with "[" a plain path. "Tabs/Tab[2]" is the second
        // match; an N of 0, a negative N or one past the count gives null.
        if (index > 0 && path.EndsWith("]") && int.TryParse(path.Substring(index + 1, path.Length - index - 2), out nth))
        {
            string at = path.Substring(0, index);
            // The leading slashes make the match end on whole names, so "Ok" does not match
            // "MenuOk".
            return Active().Where(go => ("/" + PathOf(go)).EndsWith("/" + at)).ElementAtOrDefault(nth - 1);
        }
        // When several objects match, the last one in `show` order wins.
        return Active().LastOrDefault(go => ("/" + PathOf(go)).EndsWith("/" + path));
    }

    /// <summary>
    /// The object's path as the commands name it: a panel by its prefab's name, without the "(Clone)" of its instance
    /// </summary>
    static string PathOf(GameObject go)
    {
        // Strips "(Clone)" from every segment, not only the last.
        return Engine.PathOf(go).Replace("(Clone)", string.Empty);
    }

    static void Act(string path, Action<GameObject> action)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Print("no active object " + path);
            return;
        }
        action(go);
    }

    static GameObject[] Active()
    {
        // Depth-first, parent before children. An object is listed only if it and all its
        // ancestors are activeSelf.
        return Engine.RootObjects().Where(go => go.activeSelf).SelectMany(go => Tree(go.transform)).ToArray();
    }

    static System.Collections.Generic.IEnumerable<GameObject> Tree(Transform t)
    {
        yield return t.gameObject;
        // Copies the children before descending.
        foreach (Transform child in t.Cast<Transform>().ToArray())
        {
            if (child.gameObject.activeSelf)
            {
                foreach (GameObject go in Tree(child))
                {
                    yield return go;
                }
            }
        }
    }

    /// <summary>
    /// Prints the active objects under the path: the screen
    /// </summary>
    static void Show(string path)
    {
        // Slashes on both sides match whole segments anywhere in the path, so "Panel" lists Panel
        // and everything below it; an empty path lists all.
        foreach (GameObject go in Active().Where(g => path.Length == 0 || ("/" + PathOf(g) + "/").Contains("/" + path + "/")))
        {
            StringBuilder line = new StringBuilder(PathOf(go));
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is UIWidget && !((UIWidget)c).enabled)
                {
                    // a disabled widget is not drawn
                    continue;
                }
                if (c is UILabel)
                {
                    // Newlines are escaped so each object stays on one printed line.
                    line.Append(" label=\"" + ((UILabel)c).text.Replace("\n", "\\n") + "\"");
                }
                else if (c is UISprite)
                {
                    line.Append(" sprite=" + ((UISprite)c).spriteName);
                }
                else if (c is UIInput)
                {
                    line.Append(" input=\"" + ((UIInput)c).value + "\"");
                }
                else if (c is UIToggle)
                {
                    line.Append(" toggle=" + ((UIToggle)c).value);
                }
                else if (c is UIProgressBar)
                {
                    // At most two decimals: 0.5 prints "0.5", 1 prints "1" and 0.333 prints
                    // "0.33".
                    line.Append(" value=" + ((UIProgressBar)c).value.ToString("0.##", CultureInfo.InvariantCulture));
                }
            }
            Print(line.ToString());
        }
    }
}

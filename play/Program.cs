// The start: the host's part for the scripts. It has the stand-in engine build the scenes of
// Scenes.cs, runs frames, takes one command a line from standard input and prints what the screen
// shows after each: the last frame's GUI and the objects around the player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Host
{
    /// <summary>
    /// Returned in place of a screen for an unknown command and for any command whose arguments are
    /// missing or fail to parse.
    /// </summary>
    const string Usage = "Commands: wait S | press KEY | hold KEY S | down KEY | up KEY | click TEXT | slide N VALUE | turn DEGREES | quit";
    /// <summary>
    /// Scene numbers built since the last Report, in load order; the scene builder adds to it and
    /// Report empties it.
    /// </summary>
    readonly List<int> loaded = new List<int>();

    public bool Done { get; private set; }

    public Host(string dataPath)
    {
        // Reset runs before the builder is set and the first scene loads, so each Host starts from
        // an empty world at time 0.
        StandIn.Reset();
        StandIn.DataPath = dataPath;
        // Loads that scripts ask for through Application.LoadLevel also pass through this builder
        // at the end of a frame, so they are reported too.
        StandIn.SceneBuilder = scene =>
        {
            Scenes.Build(scene);
            loaded.Add(scene);
        };
        // Scene 0 is built and awoken at once; Start and OnGUI wait for the first frame.
        StandIn.LoadLevelNow(0);
    }

    public static void Main()
    {
        var host = new Host(AppContext.BaseDirectory);
        Console.WriteLine(Usage);
        // One frame runs first, so the opening report holds the scene 0 load line and what the
        // menu draws.
        Console.WriteLine(host.Do("wait 0.02"));
        string line;
        while (!host.Done && (line = Console.ReadLine()) != null)
            Console.WriteLine(host.Do(line));
    }

    /// <summary>Runs one command and returns what the screen shows then.</summary>
    public string Do(string line)
    {
        // A blank line leaves no words, so FirstOrDefault gives null and the default case returns
        // Usage.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string note = "";
        try
        {
            switch (words.FirstOrDefault())
            {
                case "wait":
                    Run(Seconds(words[1]));
                    break;
                case "press":
                case "hold":
                    KeyCode key = Key(words[1]);
                    StandIn.Press(key);
                    // The key stays held for one frame, or for the given seconds, so GetKeyDown
                    // and GetKey see it; the extra frame after release lets GetKeyUp see it before
                    // Frame clears it.
                    Run(words[0] == "hold" ? Seconds(words[2]) : 1);
                    StandIn.Release(key);
                    Run(1);
                    break;
                case "down":
                    StandIn.Press(Key(words[1]));
                    Run(1);
                    break;
                case "up":
                    StandIn.Release(Key(words[1]));
                    Run(1);
                    break;
                case "click":
                    // Cuts the six characters of "click " so the text keeps its inner spaces; a
                    // bare "click" throws ArgumentOutOfRangeException, which the ArgumentException
                    // filter turns into Usage.
                    string text = line.Trim().Substring(6).Trim();
                    StandIn.Click(text);
                    Run(1);
                    // Checks the frame just run: the click counts if a non-label, non-texture
                    // entry has the text, or if a toolbar or grid entry has it as one of its " | "
                    // items, with the selected item's brackets removed.
                    if (!StandIn.Drawn.Any(e => e.Kind != "Label" && e.Kind != "Texture" && (e.Text == text || e.Text.Split(" | ").Any(t => t.Trim('[', ']') == text))))
                        note = "Nothing to click: " + text + "\n";
                    break;
                case "slide":
                    StandIn.Slide(int.Parse(words[1]), float.Parse(words[2], CultureInfo.InvariantCulture));
                    Run(1);
                    break;
                case "turn":
                    Transform player = GameObject.Find("Player")?.transform;
                    // The yaw is applied about the world y axis ahead of the current rotation;
                    // turning by an object's reported bearing brings it to bearing 0.
                    if (player != null) player.rotation = Quaternion.Euler(0, float.Parse(words[1], CultureInfo.InvariantCulture), 0) * player.rotation;
                    Run(1);
                    break;
                case "quit":
                    Done = true;
                    return "Bye.";
                default:
                    return Usage;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return Usage;
        }
        if (StandIn.QuitRequested) Done = true;
        return Report(note) + (Done ? "\nThe game has quit." : "");
    }

    /// <summary>The scenes loaded since the last report, the note, then the screen.</summary>
    public string Report(string note)
    {
        string loads = string.Concat(loaded.Select(scene => $"Scene {scene} loaded: {Scenes.Names[scene]}\n"));
        loaded.Clear();
        return loads + note + Screen();
    }

    /// <summary>
    /// Rounds seconds to whole frames of FrameLength: 1 gives 50 frames, while 0.01 gives 0.5,
    /// which Math.Round takes to the even 0, so no frame runs.
    /// </summary>
    int Seconds(string s) => (int)Math.Round(float.Parse(s, CultureInfo.InvariantCulture) / StandIn.FrameLength);

    /// <summary>
    /// A lone digit names the number-row key, so "1" becomes Alpha1; names match
    /// case-insensitively, so "space" is Space.
    /// </summary>
    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name.Length == 1 && char.IsDigit(name[0]) ? "Alpha" + name : name, true);

    void Run(int frames)
    {
        // Stops as soon as the game asks to quit, even partway through a wait.
        for (int i = 0; i < frames && !StandIn.QuitRequested; i++) StandIn.Frame();
    }

    /// <summary>The last frame's GUI entries, then each root object with its distance and bearing
    /// (degrees right of where the player faces) from the player.</summary>
    public string Screen()
    {
        var lines = new List<string> { $"--- screen at {Time.time:0.00} s ---" };
        lines.AddRange(StandIn.Drawn.Select(e => "  " + e));
        lines.Add("--- objects ---");
        Transform player = GameObject.Find("Player")?.transform;
        foreach (GameObject root in StandIn.Roots)
        {
            // With no player, as in the menu, objects are listed by name only.
            if (player == null || root.transform == player)
            {
                lines.Add("  " + root.name);
                continue;
            }
            Vector3 d = root.transform.position - player.position;
            // The bearing is the object's angle from +z toward +x less the player's yaw; adding
            // 540 keeps the left side of % non-negative, so the result lands in -180..180. Player
            // at the origin with yaw 45 and an object at (2, y, 0): atan2 gives 90, and (90 - 45 +
            // 540) % 360 - 180 = 45. The distance is the full 3D length, height included.
            double bearing = (Math.Atan2(d.x, d.z) * 180 / Math.PI - player.rotation.eulerAngles.y + 540) % 360 - 180;
            lines.Add($"  {root.name}: {d.magnitude:0.0} m, bearing {bearing:0}");
        }
        return string.Join("\n", lines);
    }
}

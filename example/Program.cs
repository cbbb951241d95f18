using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads scene 1, reads one command a line from standard input, runs frames
/// at 60 a second and prints the level's status after each command.
///   N keys          holds the keys (engine key names, comma separated; Fire0=1 sets that axis) for N frames
///   N               waits N frames
///   click Method [n] calls that button handler of the GameManager or LoadLevelUtil, within one frame
///   gizmos          draws the gizmos, as the editor does
/// It ends at the end of its input, or when the game quits.
/// </summary>
public static class Program
{
    static void Main()
    {
        var quit = false;
        Application.quitting += () => quit = true;
        Level.Load(1);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "click" && words.Length > 1)
            {
                Click(words[1], words.Skip(2).Select(w => (object)int.Parse(w)).ToArray());
            }
            else if (words[0] == "gizmos")
            {
                Engine.DrawGizmos();
            }
            else if (int.TryParse(words[0], out var frames))
            {
                Hold(frames, words.Length > 1 ? words[1].Split(',') : new string[0]);
            }
            else
            {
                Console.WriteLine("commands: N [keys] | click Method [number] | gizmos");
                continue;
            }
            Console.WriteLine(Level.Current.Status());
        }
    }

    /// <summary>Holds the keys (or sets axis=value) for the frames, then lets go.</summary>
    public static void Hold(int frames, params string[] keys)
    {
        Press(keys, true);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        Press(keys, false);
    }

    static void Press(string[] keys, bool down)
    {
        foreach (var key in keys)
        {
            var axis = key.Split('=');
            if (axis.Length == 2)
            {
                Input.SetAxis(axis[0], down ? float.Parse(axis[1]) : 0);
            }
            else
            {
                Input.SetKey(key, down);
            }
        }
    }

    /// <summary>What a UI button does: calls its handler during a frame.</summary>
    public static void Click(string method, params object[] args)
    {
        var level = Level.Current;
        var target = typeof(GameManager).GetMethod(method) != null ? (object)level.gameManager : level.loadLevelUtil;
        var handler = target.GetType().GetMethod(method);
        if (handler == null)
        {
            Console.WriteLine("no button handler " + method);
            return;
        }
        handler.Invoke(target, args);
        Engine.Frame();
    }
}

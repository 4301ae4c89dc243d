/*
 * Runs one scene through the static Host. The constructor resets Host, registers the scenes, seeds
 * Unity's random generator, loads the scene and steps two frames. Exec then parses one text
 * command per call. Commands aim the mouse at a named object via Find, press or release it through
 * Mouse, run time, or print every object's state with Show. The fields mouse and held carry the
 * last cursor position and button state from one command to the next.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// One scene played through the host's handle: loads it, then carries out a player's commands.
public class Session
{
    Vector3 mouse;
    bool held;

    public Session(string scene, int seed)
    {
        Host.Reset();
        Scenes.Register();
        // Unity's random generator drives the scenes' random choices, such as ArrayUtils' shuffle,
        // so the same seed replays the same run.
        UnityEngine.Random.InitState(seed);
        Host.Load(scene);
        Host.Frame();
        Host.Frame();
    }

    public void Exec(string line)
    {
        // Tokens from the first one starting with "#" onward are dropped, so "click a # note"
        // becomes click a. "a#2" is kept, because that token doesn't start with "#".
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).TakeWhile(w => !w.StartsWith("#")).ToArray();
        if (words.Length == 0) return;
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            // Each Mouse call steps one frame, so a click spends two frames at the same point.
            case "click": if (Aim(arg)) { Mouse(true); Mouse(false); } break;
            case "down": if (Aim(arg)) Mouse(true); break;
            case "up": if (Aim(arg)) Mouse(false); break;
            // Moves the cursor but keeps the button state, so a drag is down, then hover, then up.
            case "hover": if (Aim(arg)) Mouse(held); break;
            case "press":
                // Without both coordinates, press reuses the last aimed position.
                if (words.Length > 2) mouse = new Vector3(Number(words[1]), Number(words[2]), 0);
                Mouse(true);
                Mouse(false);
                break;
            // A bare wait prints the usage instead of running.
            case "wait": if (arg == null) goto default; Wait(Number(arg)); break;
            case "show": Show(); break;
            default: Console.WriteLine("commands: click NAME, down NAME, up NAME, hover NAME, press [X Y], wait SECONDS, show"); break;
        }
    }

    public void Wait(float seconds) => Host.Run(seconds);

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Stores the state in held so a later hover keeps the button pressed.
    /// </summary>
    void Mouse(bool down)
    {
        held = down;
        Host.SetMouse(mouse, down);
        Host.Frame();
    }

    bool Aim(string name)
    {
        var t = Find(name);
        if (t == null) { Console.WriteLine("no active object " + name); return false; }
        var c = t.GetComponent<Collider2D>();
        // Aims at the collider's world bounds centre when there is one, otherwise at the transform
        // position.
        mouse = c != null ? c.bounds.center : t.position;
        return true;
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    // NAME is an object's name or the end of its path; NAME#k picks the k-th of several alike
    public static Transform Find(string name)
    {
        if (name == null) return null;
        var parts = name.Split('#');
        // k is 1-based and defaults to 1; "cell#2" skips the first match. A non-number after "#"
        // makes int.Parse throw.
        int k = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => ("/" + Path(t)).EndsWith("/" + parts[0])).Skip(k - 1).FirstOrDefault();
    }

    static void Show()
    {
        Console.WriteLine($"time {Time.time:F2}");
        var seen = new System.Collections.Generic.Dictionary<string, int>();
        // Objects whose root name starts with "[" are left out.
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => !Path(t).StartsWith("[")))
        {
            var path = Path(t);
            // Repeated paths get "#2", "#3" and so on, counted in this listing's order.
            seen[path] = seen.TryGetValue(path, out var n) ? n + 1 : 1;
            var line = path + (seen[path] > 1 ? "#" + seen[path] : "") + $" ({t.position.x:F2}, {t.position.y:F2})";
            // Rounded to whole degrees, so 359.6 becomes 360, and % 360 turns it to 0 and leaves
            // it unshown.
            var turn = Math.Round(t.eulerAngles.z) % 360;
            if (turn != 0) line += " rot " + turn;
            var scale = $"{t.localScale.x:F2} {t.localScale.y:F2}";
            // The comparison is made on the two-decimal text, so a scale of 0.999 counts as 1 and
            // is not shown.
            if (scale != "1.00 1.00") line += " scale " + scale;
            var r = t.GetComponent<SpriteRenderer>();
            if (r != null)
            {
                // A disabled renderer, or an alpha of 0 or below, is reported as hidden before any
                // alpha value.
                if (!r.enabled || r.color.a <= 0) line += " hidden";
                else if (r.color.a < 1) line += $" alpha {r.color.a:F2}";
                if (r.sortingOrder != 0) line += " order " + r.sortingOrder;
            }
            var a = t.GetComponent<Animator>();
            if (a != null && a.state != "") line += " playing " + a.state;
            Console.WriteLine(line);
        }
    }
}

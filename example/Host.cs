// The host: plays Unity's part. It runs frames in game time and hands the game a player's input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same on any machine locale; text that
    /// is not a number throws FormatException.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Wait(float seconds)
    {
        // Runs round(seconds / Time.deltaTime) frames, rounding half to even: with a step of 0.02,
        // Wait(1) runs 50 frames, and zero or negative seconds run none. The bound is re-read on
        // each pass.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Engine.Frame();
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs no frame but still reports whether the game has quit.
        if (w.Length == 0) return !Application.quitRequested;
        switch (w[0])
        {
            case "tap":
                // Arguments come in x y pairs, and all of them are fed before one frame runs; a
                // trailing odd number is dropped.
                for (int i = 1; i + 1 < w.Length; i += 2) Input.FeedTouch(F(w[i]), F(w[i + 1]));
                Engine.Frame();
                break;
            case "click":
                // Buttons are matched by GameObject name, which Scene sets to the method they
                // call; where two share a name, the first one found is clicked.
                var button = Engine.Find<Button>().FirstOrDefault(b => b.name == w[1]);
                if (button == null) { Console.WriteLine("no active button " + w[1]); break; }
                // Calls each click handler on the button directly, with no raycast or EventSystem,
                // then runs one frame so the game reacts.
                foreach (var h in button.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(null));
                Engine.Frame();
                break;
            case "wait":
                Wait(F(w[1]));
                break;
            case "key":
                // Only escape is fed; any other key name just runs one frame.
                if (w[1] == "escape") Input.FeedKey(KeyCode.Escape);
                Engine.Frame();
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return !Application.quitRequested;
    }

    static string At(Vector3 p) { return string.Format("{0} {1}", Math.Round(p.x), Math.Round(p.y)); }

    /// <summary>Prints the screen: texts, sprites and images with their screen pixels, playing particles and sounds.
    /// Lines that repeat (such as a burst's pieces in one spot) are printed once with their count.</summary>
    public static void Look()
    {
        var cam = Camera.main;
        // Text newlines are escaped so each item stays on one line. Sprites are projected through
        // the main camera, while UI images print their transform position as it is, since UI
        // objects are placed in pixels.
        var lines = Engine.Find<Text>().Select(t => string.Format("text {0} \"{1}\"", t.name, t.text.Replace("\n", "\\n")))
            .Concat(Engine.Find<SpriteRenderer>().Where(r => r.enabled && r.sprite != null && r.color.a > 0)
                .Select(r => string.Format("sprite {0} {1} {2}", r.name, Name(r.sprite), At(cam.WorldToScreenPoint(r.transform.position)))))
            .Concat(Engine.Find<Image>().Where(i => i.enabled).Select(i => string.Format("image {0} {1} {2}", i.name, Name(i.sprite), At(i.transform.position))))
            .Concat(Engine.Find<ParticleSystem>().Where(p => p.isPlaying).Select(p => "particles " + p.name))
            .Concat(Engine.Find<AudioSource>().Where(a => a.isPlaying).Select(a => string.Format(CultureInfo.InvariantCulture, "sound {0} {1:0.##}", a.clip.name, a.volume)));
        foreach (var g in lines.GroupBy(l => l))
            Console.WriteLine(g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
    }

    static string Name(UnityEngine.Sprite s) { return s == null || s.name == "" ? "-" : s.name; }

    public static void Main()
    {
        Scene.Build();
        Wait(1);
        string line;
        while ((line = Console.ReadLine()) != null && Run(line)) { }
    }
}

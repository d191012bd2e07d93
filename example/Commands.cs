// The example's commands: click NAME, click X Y, key KEY, hold KEY SECONDS, wait SECONDS, show.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using EduUtils.Interface;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// Attach must run before any command so that the engine's output passes through the shared
    /// watch; after that, Execute handles one line at a time, and GameOver is checked between
    /// lines.
    /// </summary>
    public static class Commands
    {
        // Frames the game runs after each command.
        const int FramesAfter = 6;

        /// <summary>
        /// True once the engine writes a line starting with "Game over" after the last Attach.
        /// </summary>
        public static bool GameOver { get { return watch.GameOver; } }

        static readonly Watch watch = new Watch();

        /// <summary>Sends the engine's output through the watch that spots "Game over".</summary>
        public static void Attach(TextWriter output)
        {
            watch.Target = output;
            // The flag is cleared here so that a game over from an earlier Attach does not end the
            // new run at once.
            watch.GameOver = false;
            Engine.Output = watch;
        }

        /// <summary>Runs the frames after a command.</summary>
        public static void Settle()
        {
            for (int i = 0; i < FramesAfter; i++) Engine.Frame();
        }

        /// <summary>Carries out one command line; returns what it says itself (the engine's output goes to the watch).</summary>
        public static string Execute(string line)
        {
            // With null separators, Split breaks on any whitespace, and RemoveEmptyEntries drops
            // the gaps, so "click   ok" gives two words; a blank line gives none and returns ""
            // without running Settle.
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            float a, b;
            KeyCode key;
            switch (w[0])
            {
                case "click":
                    // Three words are tried as coordinates first; "click 2 x" fails the parse and
                    // then the two-word check, so it is not understood, while "click 3" looks for
                    // an object named "3".
                    if (w.Length == 3 && Number(w[1], out a) && Number(w[2], out b))
                    {
                        Engine.ClickAt(new Vector2(a, b));
                        break;
                    }
                    if (w.Length != 2) return Unknown(line);
                    GameObject go = Engine.Find(w[1]);
                    // A missing object returns at once, so no frames are run.
                    if (go == null) return "no " + w[1] + " on the screen\n";
                    Engine.Click(go);
                    break;
                case "key":
                    if (w.Length != 2 || !Key(w[1], out key)) return Unknown(line);
                    Engine.KeyDown(key);
                    // The key stays down for exactly one frame.
                    Engine.Frame();
                    Engine.KeyUp(key);
                    break;
                case "hold":
                    if (w.Length != 3 || !Key(w[1], out key) || !Number(w[2], out a)) return Unknown(line);
                    Engine.KeyDown(key);
                    // The key stays down while the engine runs for the given seconds.
                    Engine.Run(a);
                    Engine.KeyUp(key);
                    break;
                case "wait":
                    if (w.Length != 2 || !Number(w[1], out a)) return Unknown(line);
                    Engine.Run(a);
                    break;
                case "show":
                    if (w.Length != 1) return Unknown(line);
                    // show returns straight away and does not run the settling frames.
                    return Show();
                default:
                    return Unknown(line);
            }
            // Every command that gets here runs FramesAfter frames more: a key command runs 1 + 6
            // = 7 frames in all.
            Settle();
            return "";
        }

        /// <summary>What is on the screen, and the lives left.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder(Engine.Dump());
            foreach (GameObject go in Engine.Objects)
            {
                LifeHUD hud = go.GetComponent<LifeHUD>();
                // One line is added for each object that has a LifeHUD.
                if (hud != null) sb.Append("lives left: " + hud.lifes + "\n");
            }
            return sb.ToString();
        }

        static string Unknown(string line)
        {
            return "not understood: " + line.Trim() + " (commands: click NAME, click X Y, key KEY, hold KEY SECONDS, wait SECONDS, show)\n";
        }

        static bool Number(string s, out float f)
        {
            // With the invariant culture, "1.5" parses in any locale, and "1,5" does not parse as
            // one and a half.
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
        }

        static bool Key(string s, out KeyCode key)
        {
            // The name match ignores case, so "space" works; Enum.TryParse also accepts numbers,
            // and IsDefined turns away those that name no KeyCode.
            return Enum.TryParse(s, true, out key) && Enum.IsDefined(typeof(KeyCode), key);
        }

        /// <summary>Passes the engine's lines on and notes the line that ends the game.</summary>
        class Watch : TextWriter
        {
            public TextWriter Target;
            public bool GameOver;
            public override Encoding Encoding { get { return Encoding.UTF8; } }
            public override void Write(char value) { Target.Write(value); }
            public override void WriteLine(string value)
            {
                // Only text passed whole to WriteLine(string) is checked; text written in other
                // ways reaches Target through Write(char) without the check.
                if (value != null && value.StartsWith("Game over")) GameOver = true;
                Target.WriteLine(value);
            }
        }
    }
}

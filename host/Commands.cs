using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SmooshyHost
{
    // Reads one command a line from standard input (see README) and carries it out.
    public static class Commands
    {
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line == "quit")
                    break;
                output.WriteLine("> " + line);
                try
                {
                    Execute(line, output);
                }
                catch (Exception e)
                {
                    output.WriteLine("error: " + e);
                }
            }
            Game.Quit();
        }

        private static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        public static void Execute(string line, TextWriter output)
        {
            string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (a[0])
            {
                case "load": Game.Load(a[1]); break;
                case "frames": Game.Frames(int.Parse(a[1])); break;
                case "wait": Game.Wait(F(a[1])); break;
                case "press":
                    if (!Game.Press(a[1]))
                        output.WriteLine("no active button named " + a[1]);
                    break;
                case "hold":
                case "release":
                    if (!Game.Hold(a[1], a[0] == "hold"))
                        output.WriteLine("no active control named " + a[1]);
                    break;
                case "tap": Game.Tap(new Vector3(F(a[1]), F(a[2]), a.Length > 3 ? F(a[3]) : 0f)); break;
                case "drag":
                    if (a.Length > 6)
                        Game.Drag(new Vector3(F(a[1]), F(a[2]), F(a[3])), new Vector3(F(a[4]), F(a[5]), F(a[6])));
                    else
                        Game.Drag(new Vector3(F(a[1]), F(a[2]), 0f), new Vector3(F(a[3]), F(a[4]), 0f));
                    break;
                case "pinch": Game.Pinch(new Vector3(F(a[1]), F(a[2]), 0f), F(a[3]), F(a[4])); break;
                case "type":
                    if (!Game.Type(a[1], line.Substring(line.IndexOf(a[1], 5) + a[1].Length).Trim()))
                        output.WriteLine("no active input field named " + a[1]);
                    break;
                case "show":
                    foreach (string shown in Game.Show())
                        output.WriteLine(shown);
                    break;
                case "prefs":
                    foreach (string pref in PlayerPrefs.Describe())
                        output.WriteLine(pref);
                    break;
                case "plane":
                    if (!Game.Plane(new Vector3(F(a[1]), F(a[2]), F(a[3])), new Vector2(F(a[4]), F(a[5]))))
                        output.WriteLine("no plane: no AR session here, or it is not detecting planes");
                    break;
                case "where":
                    foreach (GameObject go in Engine.AllGameObjects().Where(g => g.name == line.Substring(6) && g.activeInHierarchy))
                        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at {1:0.000} {2:0.000} {3:0.000}, scale {4:0.00}",
                            go.name, go.transform.position.x, go.transform.position.y, go.transform.position.z, go.transform.localScale.x));
                    break;
                case "leave": Game.Focus(false); break;
                case "launch":
                    if (NPBinding.NotificationService.ScheduledNotifications.TryGetValue(a[1], out VoxelBusters.NativePlugins.CrossPlatformNotification notification))
                    {
                        NPBinding.NotificationService.LaunchWith(notification);
                        Game.Focus(true);
                    }
                    else
                        output.WriteLine("no scheduled notification " + a[1]);
                    break;
                case "face":
                    if (!Game.Face(a[1]))
                        output.WriteLine("no face tracking here");
                    break;
                case "aim": Game.Aim(new Vector3(F(a[1]), F(a[2]), F(a[3])), new Vector3(F(a[4]), F(a[5]), F(a[6]))); break;
                default: output.WriteLine("unknown command: " + a[0]); break;
            }
        }
    }
}

// The host's part: it stands in for the Unity editor's scene (Scene.cs builds it) and for the
// player's keyboard (standard input), and runs the engine's frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reads lines of `SECONDS [AXIS=VALUE]... [BUTTON]...`, holds those inputs for that long, and after
/// each line prints what the screen would show.
/// </summary>
public static class Program
{
    private const double FrameSeconds = 0.02;

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        UnityEngine.Random.InitState(1234);
        var scene = new Scene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            Input.Clear();
            foreach (var word in words.Skip(1))
            {
                var pair = word.Split('=');
                if (pair.Length == 2)
                {
                    Input.SetAxis(pair[0].Replace('_', ' '), float.Parse(pair[1]));
                }
                else
                {
                    Input.SetButton(word, true);
                }
            }
            var frames = (int)Math.Round(double.Parse(words[0]) / FrameSeconds);
            for (var i = 0; i < frames; i++)
            {
                Engine.Step();
            }
            Print(scene);
        }
    }

    /// <summary>
    /// The screen: the player and the HUD on one line, the mothership and the AI ships on the next.
    /// A ship or mothership that has been destroyed compares equal to null and shows as destroyed.
    /// </summary>
    private static void Print(Scene scene)
    {
        var player = scene.PlayerShip == null ? "destroyed"
            : string.Format("{0} hull {1:F0}", scene.PlayerShip.transform.position, scene.Hull);
        Console.WriteLine("t={0:F2} ship {1} | cargo {2}/{3} fuel {4} progress {5:F2} laser {6}",
            Time.time, player, scene.CargoUsed.text, scene.CargoTotal.text,
            scene.Fuel.text, scene.Progress.fillAmount, scene.Laser.enabled ? "on" : "off");
        var ships = scene.Ships.Select(s => s.name + " " + s.currentState + " " + s.transform.position);
        var mother = scene.Mothership == null ? "destroyed" : scene.Mothership.position.ToString();
        Console.WriteLine("  mother {0} | {1} | {2} {3} {4}", mother, string.Join(" | ", ships),
            scene.Drone.name, scene.Drone.currentState, scene.Drone.transform.position);
    }
}

/*
 * Runs the game scene as a console program: it builds the scene, runs one frame and prints the
 * screen, then for each input line prints what Command returns and runs one more frame. Command
 * calls a method on a named object, moves a scrollbar, or runs frames for some seconds. The loop
 * ends when a frame reports that the game quit; at end of input, Application.Quit and a last frame
 * let behaviours receive OnApplicationQuit.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: builds the scene, runs the frame loop, passes on the player's typed clicks and
/// drags, and shows the screen as text.
/// </summary>
public static class Program
{
    static void Main()
    {
        // Invariant culture gives the screen's F2 and Vector3 formatting, and the parsing of
        // numbers in commands, a dot as decimal sign whatever the machine's settings.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Build();
        // The first frame sends Start to every enabled behaviour, so the first screen shows the
        // state after Start.
        Engine.Frame();
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
            if (!Engine.Frame())
            {
                return;
            }
        }
        Application.Quit();
        Engine.Frame();
    }

    /// <summary>
    /// "OBJECT METHOD [TEXT]" clicks, "OBJECT VALUE" drags a scrollbar, "wait SECONDS" runs the game.
    /// </summary>
    public static string Command(string line)
    {
        // At most three parts, so text after the method name keeps its spaces: "Scripts MessageBox
        // HELLO THERE" passes "HELLO THERE".
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
        {
            return Engine.Run(seconds) ? Screen() : "";
        }
        var target = words.Length < 2 ? null : GameObject.Find(words[0]);
        if (target == null)
        {
            return $"No object named '{line}'.\n";
        }
        // A number as second word always means a drag, as in "LFScroll 0.25".
        if (float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
        {
            return Drag(target, value);
        }
        return target.SendMessage(words[1], words.Length > 2 ? words[2] : null) ? "" : $"{words[0]} has no method {words[1]}.\n";
    }

    static string Drag(GameObject target, float value)
    {
        var scrollbar = target.GetComponent<Scrollbar>();
        if (scrollbar == null)
        {
            return $"{target.name} is no scrollbar.\n";
        }
        var canvas = target.transform;
        while (canvas != null && canvas.GetComponent<Canvas>() == null)
        {
            canvas = canvas.parent;
        }
        // A canvas with no GraphicRaycaster refuses the drag just as one whose raycaster is
        // disabled.
        if (canvas == null || !canvas.GetComponent<Canvas>().enabled || canvas.GetComponent<GraphicRaycaster>()?.enabled != true)
        {
            return $"Drag on {target.name} not delivered.\n";
        }
        scrollbar.value = value;
        return "";
    }

    static string Screen()
    {
        return $"-- {Time.time:F2} s, time scale {Time.timeScale}, frame rate {Application.targetFrameRate}, advertisements shown {Advertisement.shown}\n"
            + string.Concat(Engine.Objects.Where(g => g.transform.parent == null).Select(g => Show(g.transform, "")));
    }

    static string Show(Transform item, string indent)
    {
        var children = string.Concat(item.Cast<Transform>().Select(child => Show(child, indent + "  ")));
        var parts = string.Join("; ", item.gameObject.GetComponents<Component>().Select(c => c.ToString()).Where(p => p != ""));
        if (parts == "" && children == "")
        {
            return "";
        }
        return $"{indent}{item.name}{(item.tag == "Untagged" ? "" : " [" + item.tag + "]")} {item.position}: {parts}\n{children}";
    }
}

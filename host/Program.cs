using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then reads commands from standard input, one a line
/// (wait SECONDS, send OBJECT METHOD [ARG], screen, quit; '#' comments and blank lines are skipped).
/// </summary>
public static class Program
{
    public static int Main()
    {
        SceneBuilder scene = SceneBuilder.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            string[] parts = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "wait":
                    FrameDriver.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "send":
                    Send(parts);
                    break;
                case "screen":
                    Console.Write(scene.Screen());
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
            if (FrameDriver.QuitRequested)
            {
                return 0;
            }
        }
        return 0;
    }

    /// <summary>send OBJECT METHOD [ARG]: what a button's EventDelegate does, then one frame.</summary>
    private static void Send(string[] parts)
    {
        if (parts.Length < 3)
        {
            Console.WriteLine("usage: send OBJECT METHOD [ARG]");
            return;
        }
        GameObject go = GameObject.Find(parts[1]);
        if (go == null)
        {
            Console.WriteLine("no object " + parts[1]);
            return;
        }
        if (parts.Length > 3)
        {
            int n;
            object arg = int.TryParse(parts[3], out n) ? n : parts[3];
            go.SendMessage(parts[2], arg);
        }
        else
        {
            go.SendMessage(parts[2]);
        }
        FrameDriver.Step(Time.deltaTime > 0 ? Time.deltaTime : 1f / 30f);
    }
}

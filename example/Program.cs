/*
 * Runs the game from console commands. A background thread feeds stdin lines into a blocking
 * queue, while the main thread boots the host and then alternates between taking a command and
 * stepping the engine in real time. Frames is the only place that advances the engine: it runs in
 * 50 ms slices while no command is waiting, and for 0.3 s after each command so its effects settle
 * before the next one. When input ends, the queue is treated as a quit command.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double last;

    /// <summary>
    /// Sleeps about 15 ms before each step and steps by the real time since the last step, capped
    /// at 0.1 s; it always runs at least one step, and after a 2 s gap the first step gets 0.1
    /// rather than 2.
    /// </summary>
    static void Frames(double seconds)
    {
        var end = clock.Elapsed.TotalSeconds + seconds;
        do
        {
            Thread.Sleep(15);
            var now = clock.Elapsed.TotalSeconds;
            EngineHost.Step((float)Math.Min(now - last, 0.1));
            last = now;
        }
        while (clock.Elapsed.TotalSeconds < end && !EngineHost.QuitRequested);
    }

    public static void Main()
    {
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Add(line);
            }
            // Completing the queue on end of input lets the main loop turn an empty, completed
            // queue into quit.
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();
        Host.Boot();
        // The frame clock starts after Boot, so the first step does not include boot time.
        last = clock.Elapsed.TotalSeconds;
        Frames(0.5);
        Console.WriteLine("Ready. Commands: look, click NAME, drag C1 R1 C2 R2, key escape, wait SECONDS, offline, online, pause, resume, quit");
        while (!EngineHost.QuitRequested)
        {
            string line;
            if (!commands.TryTake(out line))
            {
                if (commands.IsCompleted)
                {
                    line = "quit";
                }
                else
                {
                    Frames(0.05);
                    continue;
                }
            }
            var words = line.Trim().Split(' ', 2);
            var arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                // A blank line is skipped without running the 0.3 s of frames.
                case "": continue;
                case "look": Console.Write(Host.Look()); break;
                case "click": if (!Host.Click(arg)) Console.WriteLine("No button " + arg); break;
                case "drag":
                    var n = Array.ConvertAll(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries), int.Parse);
                    if (n.Length != 4 || !Host.Drag(n[0], n[1], n[2], n[3])) Console.WriteLine("Can't drag now");
                    break;
                case "key": EngineHost.KeyDown(KeyCode.Escape); break;
                case "wait": Frames(double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
                case "pause": EngineHost.Pause(true); break;
                case "resume": EngineHost.Pause(false); break;
                case "quit": EngineHost.Quit(); Console.WriteLine("Bye."); return;
                default: Console.WriteLine("Unknown command: " + words[0]); break;
            }
            Frames(0.3);
        }
        EngineHost.Quit();
        Console.WriteLine("Bye.");
    }
}

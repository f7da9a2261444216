// The game's start, playing the engine's part: builds the scene, then runs frames at about 30 a
// second of real time, applies at most one typed command a frame and prints the picture whenever
// it changes. The end of the input quits the game, as Close does, even mid-game.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace MathMVP.Host
{
    public static class Program
    {
        public static void Main()
        {
            Run(new GameScene(), Console.In);
        }

        /// <summary>
        /// Returns when the game quits.
        /// </summary>
        public static void Run(GameScene scene, TextReader input)
        {
            var typed = new ConcurrentQueue<string>();
            new Thread(() =>
            {
                for (string line; (line = input.ReadLine()) != null;)
                {
                    typed.Enqueue(line);
                }
                typed.Enqueue(null);
            }) { IsBackground = true }.Start();

            bool quit = false;
            Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            var clock = Stopwatch.StartNew();
            var lastFrame = clock.Elapsed;
            string shown = null;
            try
            {
                while (!quit)
                {
                    if (typed.TryDequeue(out var command))
                    {
                        if (command == null)
                        {
                            Application.Quit();
                        }
                        else
                        {
                            scene.Apply(command);
                        }
                    }
                    var now = clock.Elapsed;
                    EngineLoop.Frame((float)(now - lastFrame).TotalSeconds);
                    lastFrame = now;
                    var picture = scene.Picture(!Console.IsOutputRedirected);
                    if (picture != shown)
                    {
                        Console.WriteLine(shown = picture);
                    }
                    var rest = TimeSpan.FromSeconds(1 / 30.0) - (clock.Elapsed - now);
                    Thread.Sleep(rest > TimeSpan.Zero ? rest : TimeSpan.Zero);
                }
            }
            finally
            {
                Application.quitting -= onQuit;
            }
        }
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using MathMVP.Host;
using UnityEngine;
using Xunit;

// The stand-ins keep static state as the engine does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MathMVP.Tests
{
    /// <summary>
    /// The host's own scene on a fresh engine, driven frame by frame as the host does.
    /// </summary>
    public static class TestScene
    {
        // An eighth of a second: exact in binary, so times add up with no rounding.
        public const float Frame = .125f;

        /// <summary>
        /// A new folder holding a copy of the shipped StreamingAssets files.
        /// </summary>
        public static string Folder()
        {
            var folder = Directory.CreateTempSubdirectory("mathmvp").FullName;
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return folder;
        }

        public static GameScene Start(string folder = null)
        {
            EngineLoop.Reset();
            Application.streamingAssetsPath = folder ?? Folder();
            var scene = new GameScene();
            EngineLoop.Frame(Frame);
            return scene;
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / Frame); frames > 0; frames--)
            {
                EngineLoop.Frame(Frame);
            }
        }

        /// <summary>
        /// A typed command, applied before a frame as the host does.
        /// </summary>
        public static void Type(this GameScene scene, string command)
        {
            scene.Apply(command);
            EngineLoop.Frame(Frame);
        }

        /// <summary>
        /// A mode's button, then its game screen's animation.
        /// </summary>
        public static void Play(this GameScene scene, string mode)
        {
            scene.Type(mode);
            Run(.5f);
        }

        /// <summary>
        /// After the given time, a pick (a wrong one first if asked), then the answer's animation.
        /// </summary>
        public static void Answer(this GameScene scene, float seconds, bool right)
        {
            Run(seconds);
            if (!right)
            {
                scene.Type(scene.WrongKey());
            }
            scene.Type(scene.RightKey());
            Run(.5f);
        }

        public static string RightKey(this GameScene scene)
        {
            var scheme = scene.Questions.GetQuestion().Scheme;
            return scheme.Up ? "up" : scheme.Left ? "left" : scheme.Right ? "right" : "down";
        }

        /// <summary>
        /// Up, left or right, whichever is wrong: every mode has those three.
        /// </summary>
        public static string WrongKey(this GameScene scene)
        {
            return scene.Questions.GetQuestion().Scheme.Up ? "left" : "up";
        }

        /// <summary>
        /// The words of one row of the picture, single-spaced.
        /// </summary>
        public static string Row(this GameScene scene, int row)
        {
            return string.Join(" ", scene.Picture().Split('\n')[row + 1].Trim('|').Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// The answers the picture shows below the top row (numbers only).
        /// </summary>
        public static string[] Answers(this GameScene scene)
        {
            return Enumerable.Range(2, GameScene.Height - 2).SelectMany(r => scene.Row(r).Split(' '))
                .Where(word => float.TryParse(word, out _)).OrderBy(word => word).ToArray();
        }

        /// <summary>
        /// Runs the action in a locale that writes decimals with a comma.
        /// </summary>
        public static void DecimalComma(Action action)
        {
            var saved = CultureInfo.CurrentCulture;
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = culture;
            try
            {
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        /// <summary>
        /// What the game writes to standard output (sounds) or error (logs) while the action runs.
        /// </summary>
        public static string Output(Action action, bool error = false)
        {
            var saved = error ? Console.Error : Console.Out;
            var captured = new StringWriter();
            if (error) Console.SetError(captured); else Console.SetOut(captured);
            try
            {
                action();
            }
            finally
            {
                if (error) Console.SetError(saved); else Console.SetOut(saved);
            }
            return captured.ToString();
        }
    }
}

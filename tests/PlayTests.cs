/*
 * Plays games through GameScene and TestScene, reading the rendered screen row by row and
 * advancing game time with TestScene.Run. It covers the start screen, how Original, 3 Up and 4 Up
 * handle picks, and difficulty steps by answer time and correctness. It also checks a game ending
 * by time or by running out of questions, and which keys, buttons and sticks pick each direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MathMVP.Auxiliary;
using MathMVP.Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace MathMVP.Tests
{
    /// <summary>
    /// The start, the three modes, the end of a game and the input, played through the host's scene.
    /// </summary>
    public class PlayTests
    {
        [Fact]
        public void StartShowsTheBestPlayerAndScoreTheSettingsAndTheLastName()
        {
            GameScene scene = null;
            // Started under a decimal-comma culture, yet row 11 still shows 2.25 with a point.
            TestScene.DecimalComma(() => scene = TestScene.Start());

            Assert.Equal("Best player Noname", scene.Row(3));
            Assert.Equal("Best score 0", scene.Row(5));
            Assert.Equal("Name Noname", scene.Row(8));
            Assert.Equal("Length 1 min", scene.Row(10));
            Assert.Equal("Solve time 2.25 s", scene.Row(11));
        }

        [Fact]
        public void OriginalColoursAndSoundsEveryPickAndBringsTheNextQuestionOnTheRightOne()
        {
            var scene = TestScene.Start();
            scene.Play("original");
            Assert.Equal("1+1=", scene.Row(10).Split(' ')[1]);
            Assert.Equal(new[] { "0", "1", "2", "3" }, scene.Answers());

            var wrong = scene.WrongKey();
            Assert.Equal("♪ negative", TestScene.Output(() => scene.Type(wrong)).Trim());
            // \x1b[31m is the ANSI red colour code, and \x1b[32m below is green.
            Assert.Contains("\x1b[31m", scene.Picture(true));
            TestScene.Run(.5f);
            // Half a second after the wrong pick its answer is gone, leaving three, and the same
            // key still gives the negative sound.
            Assert.Equal(3, scene.Answers().Length);
            Assert.Equal("♪ negative", TestScene.Output(() => scene.Type(wrong)).Trim());

            Assert.Equal("♪ positive", TestScene.Output(() => scene.Type(scene.RightKey())).Trim());
            Assert.Contains("\x1b[32m", scene.Picture(true));
            // A pick while the right answer's animation plays changes nothing.
            scene.Type(wrong);
            TestScene.Run(.5f);
            // The clock stopped at the first pick, super quick; the last pick that counted was right.
            Assert.Equal("Current Difficulty: 98", scene.Row(1));
            Assert.Contains("49+50=", scene.Row(10));
            Assert.Equal("♪ positive-fast", TestScene.Output(() => scene.Type(scene.RightKey())).Trim());

            TestScene.Run(60);
            var game = scene.Score.database.Single();
            // Counted picks: two wrong and two right; the pick made during the animation is not
            // counted.
            Assert.Equal(("2", "2"), (game.QuestionsRight, game.QuestionsWrong));
        }

        /// <summary>
        /// A wrong pick hides its answer and says whether it is higher or lower than 2 (1+1); the
        /// right one shows the check, then the next question, whose level counts only the first pick.
        /// </summary>
        private static void HintAWrongPickThenCheckTheRightOne(GameScene scene)
        {
            // The answers are read before the pick, so the one removed half a second later
            // identifies the wrong answer picked.
            var shown = scene.Answers();
            scene.Type(scene.WrongKey());
            var hint = scene.Row(5);
            TestScene.Run(.5f);
            var picked = float.Parse(shown.Except(scene.Answers()).Single());
            Assert.Equal(picked > 2 ? "Too High" : "Too Low", hint);

            scene.Type(scene.RightKey());
            Assert.Equal("✓", scene.Row(7));
            TestScene.Run(.5f);
            // The first pick was wrong, so the level steps down and is floored at 1 even though
            // the right answer came next.
            Assert.Equal("Current Difficulty: 1", scene.Row(1));
            Assert.Equal(shown.Length, scene.Answers().Length);
        }

        [Fact]
        public void ThreeUpHintsAWrongPickShowsTheCheckOnTheRightOneAndCountsOnlyTheFirstPick()
        {
            var scene = TestScene.Start();
            scene.Play("3up");
            Assert.Equal("1+1", scene.Row(11).Split(' ')[1]);
            Assert.Equal(3, scene.Answers().Length);
            // Row 14 is empty in 3 Up, where 4 Up places an answer.
            Assert.Equal("", scene.Row(14));

            HintAWrongPickThenCheckTheRightOne(scene);
            // The right answer picked twice while the check shows moves the level once.
            TestScene.Run(1);
            scene.Type(scene.RightKey());
            scene.Answer(0, right: true);
            // One step, 1 + 97; a second right pick counted would give 195, as in the
            // out-of-questions test.
            Assert.Equal("Current Difficulty: 98", scene.Row(1));
            Assert.Contains("49+50", scene.Row(11));
        }

        [Fact]
        public void FourUpPlacesFourAnswersAroundTheQuestionAndHintsOrChecksAPick()
        {
            var scene = TestScene.Start();
            scene.Play("4up");
            // The menu's buttons are hidden while a game runs.
            Assert.Contains("The main menu is not shown", TestScene.Output(() => scene.Play("original"), error: true));
            // Row 11 holds the left answer, the question and the right answer; rows 10 and 14 hold
            // one answer each.
            Assert.Equal(3, scene.Row(11).Split(' ').Length);
            Assert.Equal("1+1", scene.Row(11).Split(' ')[1]);
            Assert.Single(scene.Row(10).Split(' '));
            Assert.Single(scene.Row(14).Split(' '));
            Assert.Equal(new[] { "0", "1", "2", "3" }, scene.Answers());

            HintAWrongPickThenCheckTheRightOne(scene);
        }

        [Fact]
        public void DifficultyStepsByAnswerTimeAndCorrectnessAndTheScoreIsTheHighestLevel()
        {
            var scene = TestScene.Start();
            scene.Play("4up");
            // Optimum solve time 2.25 s, margin 0.5 s; each answer takes its time plus a frame or two.
            var answers = new (float seconds, bool right, int level)[]
            {
                (1, true, 98),     // super quick: +97
                (2, false, 57),    // quick, wrong: -41
                (2, true, 70),     // quick: +13
                (2.5f, true, 67),  // slow: -3
                (3.5f, true, 42),  // really slow: -25
                (1, false, 10),    // super quick, wrong: -32
                (2.5f, false, 1),  // slow, wrong: -62, floored at 1
                (1, true, 98),
                (3.5f, false, 31)  // really slow, wrong: -67
            };
            foreach (var (seconds, right, level) in answers)
            {
                scene.Answer(seconds, right);
                Assert.Equal("Current Difficulty: " + level, scene.Row(1));
            }

            TestScene.Run(60);
            // The score is the highest level reached, 98, not the final 31.
            Assert.Equal("Score 98", scene.Row(1));
        }

        [Fact]
        public void TimeUpShowsTheResultsAndTheMenuAndRecordsTheGame()
        {
            var folder = TestScene.Folder();
            var scene = TestScene.Start(folder);
            scene.Type("name Ann");
            scene.Play("4up");
            scene.Answer(1, right: true);

            TestScene.Run(57);
            // Just under 60 s in there are no results yet; the next 1.5 s passes the end.
            Assert.Equal("", scene.Row(3));
            TestScene.Run(1.5f);
            Assert.Equal("Score 98", scene.Row(1));
            Assert.Equal("Best player Ann", scene.Row(3));
            Assert.Equal("Best score 98", scene.Row(5));
            // The saved file holds one game record with the name, mode and score.
            var game = JObject.Parse(File.ReadAllText(Path.Combine(folder, "highscore")))["database"].Single();
            Assert.Equal(("Ann", "4 Up", "98"), ((string)game["Name"], (string)game["GameType"], (string)game["HighScore"]));

            var next = TestScene.Start(folder);
            Assert.Equal("Best player Ann", next.Row(3));
            // The next start shows Ann both as the best player and as the last name.
            Assert.Equal("Name Ann", next.Row(8));
        }

        [Fact]
        public void RunningOutOfQuestionsEndsTheGameAndSaysSo()
        {
            var scene = TestScene.Start();
            scene.Play("original");
            scene.Answer(1, right: true);
            Assert.Equal("", scene.Row(18));
            // 98 + 97: no question has that level.
            scene.Answer(1, right: true);
            TestScene.Run(.5f);

            Assert.Equal("Out of questions", scene.Row(18));
            // 98 + 97 = 195; the menu's mode row is back and only this game was recorded.
            Assert.Equal("Score 195", scene.Row(1));
            Assert.Equal("original 3up 4up", scene.Row(15));
            Assert.Single(scene.Score.database);
        }

        [Fact]
        public void ArrowsWasdGamepadButtonsAndSticksPickTheirDirection()
        {
            var scene = TestScene.Start();
            var raised = new List<string>();
            // Each entry holds a direction, its event, its keyboard keys, its gamepad button, its
            // axis and the sign that points that way.
            var directions = new[]
            {
                ("up", scene.OnUpSelected, new[] { "up", "w" }, "Y", "Vertical", 1),
                ("down", scene.OnDownSelected, new[] { "down", "s" }, "A", "Vertical", -1),
                ("right", scene.OnRightSelected, new[] { "right", "d" }, "B", "Horizontal", 1),
                ("left", scene.OnLeftSelected, new[] { "left", "a" }, "X", "Horizontal", -1)
            };
            foreach (var (direction, gameEvent, _, _, _, _) in directions)
            {
                // A probe listener per event records which direction was raised, built inactive
                // and then activated like the listeners in the event tests.
                var probe = new GameObject("Probe");
                probe.SetActive(false);
                var listener = probe.AddComponent<GameEventListener>();
                listener.Event = gameEvent;
                listener.Response = new UnityEvent();
                listener.Response.AddListener(() => raised.Add(direction));
                probe.SetActive(true);
            }
            // Input is only turned into events once the controller is started.
            scene.Controller.StartController();

            foreach (var (direction, _, keys, button, axis, sign) in directions)
            {
                var inputs = new List<Action> { () => Input.ReleaseButton(button) };
                inputs.AddRange(keys.Select(key => (Action)(() => scene.Apply(key))));
                // The bare axis and the LS and RS axes, each pushed to 0.8 in the direction's
                // sign.
                inputs.AddRange(new[] { "", "LS ", "RS " }.Select(stick => (Action)(() => Input.SetAxis(stick + axis, .8f * sign))));
                foreach (var input in inputs)
                {
                    raised.Clear();
                    input();
                    EngineLoop.Frame(TestScene.Frame);
                    // One frame per input, raising exactly its own direction.
                    Assert.Equal(new[] { direction }, raised);
                }
            }

            // A stick held past the threshold raises its direction once.
            raised.Clear();
            // Held for three frames, the stick raises left only once.
            for (int frame = 0; frame < 3; frame++)
            {
                Input.SetAxis("LS Horizontal", -.8f);
                EngineLoop.Frame(TestScene.Frame);
            }
            Assert.Equal(new[] { "left" }, raised);

            raised.Clear();
            // 0.7 raises nothing, and after StopController neither does the up key.
            Input.SetAxis("Vertical", .7f);
            EngineLoop.Frame(TestScene.Frame);
            scene.Controller.StopController();
            scene.Apply("up");
            EngineLoop.Frame(TestScene.Frame);
            Assert.Empty(raised);
        }
    }
}

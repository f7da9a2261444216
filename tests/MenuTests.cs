/*
 * Drives the main menu by typing host commands into a TestScene, then checks files, settings and
 * shown rows. The tests cover settings saved on back, and CSV imports where a short row, a missing
 * file or no path leaves the loaded data alone. They also check an export and reimport round trip
 * under a decimal-comma culture, a score export, and the host loop ending on close or end of
 * input.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MathMVP.Host;
using Xunit;

namespace MathMVP.Tests
{
    /// <summary>
    /// The main menu's settings, its CSV import and export buttons and Close, typed as the host's commands.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// The header line that export-questions writes, spelling included.
        /// </summary>
        private const string QuestionsHeader = "Dificulty,Sum,Answer,Wrong Answer 1,Wrong Answer 2,Wrong Answer 3";

        [Fact]
        public void SettingsChangedAreSavedOnBackAndShownByTheNextStart()
        {
            var folder = TestScene.Folder();
            var scene = TestScene.Start(folder);
            // From the defaults of 60 s and 2.25 s, these two commands leave 120 s and 2 s.
            scene.Type("length 1");
            scene.Type("ost 1");
            Assert.Equal((120, 2f), (scene.Settings.GameLenght, scene.Settings.OptimumSolveTime));
            // back is what saves; the next Start in the same folder shows the saved values.
            scene.Type("back");

            var next = TestScene.Start(folder);
            Assert.Equal("Length 2 min", next.Row(10));
            Assert.Equal("Solve time 2 s", next.Row(11));
        }

        [Fact]
        public void ImportedQuestionsArePlayedWhileAShortRowAMissingFileOrACancelledDialogChangesNothing()
        {
            var folder = TestScene.Folder();
            var scene = TestScene.Start(folder);
            var csv = Path.Combine(folder, "questions.csv");
            // A title line comes before the header and lines end in CRLF; the later play of 7+5=
            // shows this import was accepted.
            File.WriteAllText(csv, "Questions for Ann\r\n" + QuestionsHeader + "\r\n1,7+5=,12,11,13,10\r\n2,7+6=,13,12,14,11\r\n");
            scene.Type("import-questions " + csv);
            // Snapshot of the saved questions file after the good import, for comparing against
            // the rejected ones.
            var questions = File.ReadAllText(Path.Combine(folder, "questions"));

            // The last row has only three fields, so the whole import is rejected and the two
            // loaded questions stay.
            File.WriteAllText(csv, QuestionsHeader + "\n3,1+1=,2,1,3,4\n4,1+1=,2");
            scene.Type("import-questions " + csv);
            Assert.Equal(questions, File.ReadAllText(Path.Combine(folder, "questions")));
            Assert.Equal(2, scene.Questions.LoadedQuestions.Count);
            scene.Type("import-questions " + Path.Combine(folder, "missing.csv"));
            Assert.Equal(questions, File.ReadAllText(Path.Combine(folder, "questions")));
            // With no path the dialog yields nothing and the error output reports it.
            Assert.Contains("Unable to open file", TestScene.Output(() => scene.Type("import-questions"), error: true));

            scene.Play("original");
            Assert.Equal("7+5=", scene.Row(10).Split(' ')[1]);
            // The answer and three wrong answers from the CSV's first row are the four choices,
            // and the correct one is 12.
            Assert.Equal(new[] { "10", "11", "12", "13" }, scene.Answers());
            Assert.Equal("12", scene.OriginalUI.AnswerCorrect.text);
        }

        [Fact]
        public void ImportedSettingsAreUsed()
        {
            var folder = TestScene.Folder();
            var scene = TestScene.Start(folder);
            var csv = Path.Combine(folder, "settings.csv");
            // Values are the starting difficulty 5 and margin 0.25, then eight signed per-level
            // steps.
            File.WriteAllText(csv, "Starting Dificulty,OST Margin,1,2,3,4,5,6,7,8\n5,0.25,90,-30,10,-40,-2,-60,-20,-60\n");
            scene.Type("import-settings " + csv);

            var settings = scene.Settings;
            Assert.Equal(.25f, settings.OSTMargin);
            Assert.Equal(new[] { 5, 90, -30, 10, -40, -2, -60, -20, -60 }, new[] { settings.StartingDificultyLevel,
                settings.DificultyLevel1, settings.DificultyLevel2, settings.DificultyLevel3, settings.DificultyLevel4,
                settings.DificultyLevel5, settings.DificultyLevel6, settings.DificultyLevel7, settings.DificultyLevel8 });
            scene.Play("4up");
            // 3+3 instead of the default 1+1 shows the imported starting difficulty is used.
            Assert.Contains("3+3", scene.Row(11));
        }

        [Fact]
        public void ExportedQuestionsImportBackTheSameInALocaleWithADecimalComma()
        {
            var folder = TestScene.Folder();
            var scene = TestScene.Start(folder);
            var exported = Path.Combine(folder, "exported.csv");
            // A fractional wrong answer, so the export must write a decimal separator.
            scene.Questions.LoadedQuestions[0].WrongAnswer[0] = 1.5f;
            TestScene.DecimalComma(() => scene.Type("export-questions " + exported));
            var lines = File.ReadAllLines(exported);
            // 151 lines are the header plus one line per question.
            Assert.Equal(151, lines.Length);
            // Even under a decimal-comma culture 1.5 is written with a point, so the file stays
            // comma-separated.
            Assert.Equal(new[] { QuestionsHeader, "1,1+1=,2,1.5,3,0" }, lines.Take(2));

            var again = Path.Combine(folder, "again.csv");
            TestScene.DecimalComma(() =>
            {
                scene.Type("import-questions " + exported);
                scene.Type("export-questions " + again);
            });
            // Importing the export and exporting again gives the same text.
            Assert.Equal(File.ReadAllText(exported), File.ReadAllText(again));
        }

        [Fact]
        public void ExportedScoresHoldARowAGameInHeaderOrder()
        {
            var folder = TestScene.Folder();
            var scene = TestScene.Start(folder);
            scene.Type("name Ann");
            scene.Play("original");
            // The first game's time runs out under a decimal-comma culture, yet its row below
            // still shows 2.25.
            TestScene.DecimalComma(() => TestScene.Run(60));
            scene.Play("3up");
            TestScene.Run(60);
            var csv = Path.Combine(folder, "scores.csv");
            scene.Type("export-scores " + csv);

            var lines = File.ReadAllLines(csv);
            Assert.Equal("Time Stamp,Player Name,Game Type,Game Lenght,Optimun Solve Time,High Score,Questions Right,Questions Wrong", lines[0]);
            // The first column, the time stamp, varies and is cut off; rows follow play order, and
            // both scores are 0 since nothing was answered.
            Assert.Equal(new[] { "Ann,Original,60,2.25,0,0,0", "Ann,3 Up,60,2.25,0,0,0" }, lines.Skip(1).Select(l => l.Substring(l.IndexOf(',') + 1)));
        }

        [Fact]
        public void CloseOrTheEndOfInputEndsTheHostsLoop()
        {
            var scene = TestScene.Start();
            // Commands after close are never applied, so the name stays Bob; the 20 s bound stops
            // a loop that never ends from hanging the test.
            Assert.True(Task.Run(() => Program.Run(scene, new StringReader("name Bob\nclose\nname Cid\n"))).Wait(TimeSpan.FromSeconds(20)));
            Assert.Equal("Bob", scene.Menu.PlayerInputField.text);

            // The input ends once the game has hidden the menu, whose Close then can't be used.
            using var typing = new AnonymousPipeServerStream(PipeDirection.Out);
            // An anonymous pipe blocks until a line arrives, unlike StringReader, so the game can
            // start before the input ends.
            var input = new StreamReader(new AnonymousPipeClientStream(PipeDirection.In, typing.ClientSafePipeHandle));
            var run = Task.Run(() => Program.Run(scene, input));
            new StreamWriter(typing) { AutoFlush = true }.WriteLine("4up");
            Assert.True(SpinWait.SpinUntil(() => scene.FourUp.isStarted, TimeSpan.FromSeconds(20)));
            // Gives the loop time to come back to its next read before the input is closed.
            Thread.Sleep(TimeSpan.FromSeconds(1));
            // Disposing the writing end ends the reader's input.
            typing.Dispose();
            Assert.True(run.Wait(TimeSpan.FromSeconds(20)));
            // Ending the input returned from Run without stopping the running game.
            Assert.True(scene.FourUp.isStarted);
        }
    }
}

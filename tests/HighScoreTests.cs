/*
 * Tests the high score store kept in a file named highscore under Application.streamingAssetsPath.
 * Scores points that path at a test folder and builds a fresh HighScore, so each call starts from
 * whatever the file then holds. The tests cover a missing file, one that fails to load, and scores
 * saved by one instance and read by the next.
 */
using System.IO;
using MathMVP.Auxiliary;
using MathMVP.Data;
using UnityEngine;
using Xunit;

namespace MathMVP.Tests
{
    public class HighScoreTests
    {
        private static HighScore Scores(string folder)
        {
            // Set before CreateInstance, because the assertions that follow show the new instance
            // has already read or created the file.
            Application.streamingAssetsPath = folder;
            var scores = ScriptableObject.CreateInstance<HighScore>();
            scores.OnScoreChanged = ScriptableObject.CreateInstance<GameEvent>();
            return scores;
        }

        [Fact]
        public void AMissingFileStartsAnEmptyOneAndOneThatCantBeLoadedIsKept()
        {
            var folder = TestScene.Folder();
            var scores = Scores(folder);

            // A missing file gives the defaults "Noname" and 0 and an empty database.
            Assert.Equal(("Noname", 0), (scores.GetLeaderboardTopPlayerName(), scores.GetHighestScoreEver()));
            Assert.Empty(scores.database);
            var file = Path.Combine(folder, "highscore");
            Assert.True(File.Exists(file));

            // The JSON lacks its closing brace, so it cannot be parsed.
            File.WriteAllText(file, "{\"database\":[{\"Name\":\"Ann\",\"HighScore\":\"98\"}");
            var cut = Scores(folder);
            Assert.Equal(("Noname", 0), (cut.GetLeaderboardTopPlayerName(), cut.GetHighestScoreEver()));
            // After a failed load, registering a score leaves the unreadable file exactly as it
            // was.
            cut.RegisterScore(5, "Bob", ScriptableObject.CreateInstance<AppSettings>(), 1, 0, "4 Up");
            Assert.Equal("{\"database\":[{\"Name\":\"Ann\",\"HighScore\":\"98\"}", File.ReadAllText(file));
        }

        [Fact]
        public void EveryGameIsSavedOnlyAHigherScoreLeadsAndTheBestIsRebuiltFromTheFile()
        {
            var folder = TestScene.Folder();
            var scores = Scores(folder);
            var settings = ScriptableObject.CreateInstance<AppSettings>();
            scores.RegisterScore(5, "Ann", settings, 4, 1, "4 Up");
            // Bob ties Ann's 5 but does not take the lead, and Cid's 3 is lower.
            scores.RegisterScore(5, "Bob", settings, 5, 0, "3 Up");
            scores.RegisterScore(3, "Cid", settings, 2, 2, "Original");
            Assert.Equal(("Ann", 5), (scores.GetLeaderboardTopPlayerName(), scores.GetHighestScoreEver()));

            var reloaded = Scores(folder);
            Assert.Equal(("Ann", 5), (reloaded.GetLeaderboardTopPlayerName(), reloaded.GetHighestScoreEver()));
            // LastPlayerName is the last one registered, not the leader.
            Assert.Equal("Cid", reloaded.LastPlayerName);
            Assert.Equal(3, reloaded.database.Count);
            var first = reloaded.database[0];
            // Every field is stored as text; 60 and 2.25 come from a default AppSettings, while 4
            // and 1 are the right and wrong counts passed in.
            Assert.Equal(new[] { "Ann", "5", "4 Up", "60", "2.25", "4", "1" }, new[] { first.Name, first.HighScore,
                first.GameType, first.GameLenght, first.OptimumSolveTime, first.QuestionsRight, first.QuestionsWrong });
        }
    }
}

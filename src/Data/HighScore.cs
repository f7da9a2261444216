/*
 * Keeps a history of finished games in a JSON file named highscore in the streaming assets folder,
 * together with the best score and its player. The file is read on the first call that needs it
 * and not again once loaded; the best score and name are then rebuilt from the stored entries.
 * Each registered game is appended and the whole object written back. Only the serialized fields
 * reach the file: the entry list, LastPlayerName and the event reference. Name, Score and
 * LastPlayerScore live in memory only.
 */
using MathMVP.Auxiliary;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
namespace MathMVP.Data
{
    /// <summary>
    /// One stored game, with every value kept as text so the JSON file holds strings only.
    /// </summary>
    [Serializable]
    public class HighScoreEntry
    {
        public string Timestamp = string.Empty;
        public string Name = string.Empty;
        public string GameType = string.Empty;
        public string GameLenght = string.Empty;
        public string OptimumSolveTime = string.Empty;
        public string HighScore = string.Empty;
        public string QuestionsRight = string.Empty;
        public string QuestionsWrong = string.Empty;
    }

    [CreateAssetMenu(fileName = "HighScoreData", menuName = "MathMVP/HighScoreData", order = 2)]
    public class HighScore : ScriptableObject
    {
        [System.NonSerialized]
        public string Name = string.Empty;
        [System.NonSerialized]
        public int Score;

        public string LastPlayerName = string.Empty;
        [System.NonSerialized]
        public int LastPlayerScore;
        
        [System.NonSerialized]
        private bool Loaded;

        public List<HighScoreEntry> database;
        public GameEvent OnScoreChanged;

        /// <summary>
        /// Every game is appended to the database and saved, even when it is not a new best, unless
        /// the stored file could not be loaded.
        /// </summary>
        public void RegisterScore(int score, string name, AppSettings settings, int questionsRight,int questionsWrong,string gameType)
        {
            Load();

            HighScoreEntry entry = new HighScoreEntry();
            entry.Name = name;
            entry.HighScore = score.ToString();
            entry.GameType = gameType;
            entry.Timestamp = GetTimestamp(System.DateTime.Now);
            // Invariant culture keeps the decimal point as '.', whatever the player's locale.
            entry.OptimumSolveTime = settings.OptimumSolveTime.ToString(CultureInfo.InvariantCulture);
            entry.QuestionsRight = questionsRight.ToString();
            entry.QuestionsWrong = questionsWrong.ToString();
            entry.GameLenght = settings.GameLenght.ToString();

            database.Add(entry);

            // The comparison is strictly greater, so a tie with the current best leaves the old
            // holder in place and raises no event.
            if (score > Score)
            {
                Name = name;
                Score = score;
                OnScoreChanged.Raise();
            }
            LastPlayerName = name;
            LastPlayerScore = score;
            Save();
        }

        public static string GetTimestamp(DateTime value)
        {
            // In a custom format string '/' and ':' stand for the current culture's date and time
            // separators, so the stored text can differ between locales.
            return value.ToString("HH:mm: dd/MM/yyyy");
        }

        public string GetLeaderboardTopPlayerName()
        {
            Load();
            if(Name == string.Empty)
            {
                return "Noname";
            }
            return Name;
        }

        public int GetHighestScoreEver()
        {
            Load();
            return Score;
        }
        
        private void Save()
        {
            // Load leaves Loaded false only for a file that is there but could not be loaded, which
            // is kept rather than written over.
            if (!Loaded)
            {
                return;
            }
            string Json = JsonUtility.ToJson(this);
            File.WriteAllText(Application.streamingAssetsPath + "/highscore", Json);
        }

        private void Load()
        {
            string Json = string.Empty;
            try
            {
                if (Loaded)
                {
                    return;
                }

                Json = File.ReadAllText(Application.streamingAssetsPath + "/highscore");

                // Overwriting from JSON replaces every serialized field, including this event
                // reference, so it is kept aside and put back to stay the one assigned on the
                // asset.
                var tmpEvent = OnScoreChanged;
                JsonUtility.FromJsonOverwrite(Json, this);
                OnScoreChanged = tmpEvent;

                //Now load current Score card
                if (database.Count > 0)
                {
                    int topScore = 0;
                    string topScoreName = string.Empty;

                    // Scores are parsed back from text, and an entry that fails to parse counts as
                    // 0. The search starts at 0 and uses a strict comparison, so the first of
                    // equal top scores wins and entries at 0 or below never set a name: entries 5,
                    // 9 and 9 by three players give Score 9 and the second player's name.
                    for (int x = 0; x < database.Count; x++)
                    {
                        int testScore = 0;
                        int.TryParse(database[x].HighScore, out testScore);
                        if (testScore > topScore)
                        {
                            topScore = testScore;
                            topScoreName = database[x].Name;
                        }
                    }
                    Score = topScore;
                    Name = topScoreName;
                }
                Loaded = true;
            }
            catch (Exception)
            {
                Name = "Noname";
                Score = 0;
                LastPlayerName = "Noname";
                LastPlayerScore = 0;
                database = new List<HighScoreEntry>();
                // With no file there is nothing to load, and the empty database starts one.
                Loaded = !File.Exists(Application.streamingAssetsPath + "/highscore");
                Save();
            }
        }
    }
}

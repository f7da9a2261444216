using MathMVP.Data;
using MathMVP.Utils;
using SFB;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace MathMVP.Managers
{
    /// <summary>
    /// Manages the UI (in most parts.)
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        #region Variables
        public AppSettings Settings;
        /// <summary>
        /// All high scores are here with. Allows for a leaderboard.
        /// </summary>
        public HighScore Score;
        /// <summary>
        /// A list of all <seealso cref="Question"/>.
        /// </summary>
        public QuestionDatabase QuestionDatabase;
        /// <summary>
        /// Lenght <see cref="Dropdown"/>.
        /// </summary>
        public Dropdown LenghtDropdown;
        /// <summary>
        /// Optimum Solve Time <see cref="Dropdown"/>.
        /// </summary>
        public Dropdown OstDropdown;
        /// <summary>
        /// Input field for the players name.
        /// </summary>
        public InputField PlayerInputField;
        /// <summary>
        /// Text field that shows the name of the leaderboard's top player.
        /// </summary>
        public Text HighScorePlayer;
        /// <summary>
        /// The top score ever reached.
        /// </summary>
        public Text HighScore;
        #endregion

        #region MonoBehaviour
        private void Awake()
        {
           //First we need to set the UI right, based on the settings.
            Settings.LoadFromJson();
            HighScorePlayer.text = Score.GetLeaderboardTopPlayerName();
            HighScore.text = Score.GetHighestScoreEver().ToString();

            //Set Lenght:
            var val = (Settings.GameLenght/60).ToString() + " min" ;
            // The option text is rebuilt from the stored seconds, for example 180 becomes "3 min",
            // and must match a dropdown label exactly. FindIndex gives -1 when no label matches.
            LenghtDropdown.value = LenghtDropdown.options.FindIndex(o => o.text == val);
            //Set OstValue
            val = Settings.OptimumSolveTime.ToString(CultureInfo.InvariantCulture)+" s";
            // The option text must match a label exactly, for example 2.25 becomes "2.25 s".
            OstDropdown.value = OstDropdown.options.FindIndex(o => o.text == val);
            //Set Player Name if exists

            if (Score.LastPlayerName != null)
            {
                PlayerInputField.text = Score.LastPlayerName;
            }
        }
        #endregion

        #region Public API

        /// <summary>
        /// When value changes save it into the <see cref="Settings"/>.
        /// </summary>
        /// <param name="DropdownName">Char that tells us which Dropdown value is passed.</param>
        public void OnDropboxValueChange(string DropdownName)
        {
            // The string compared here must match the argument set on the dropdown's change event.
            if (DropdownName == "OST")
            {
                // The index maps to 0.25 s steps from 1.75 s, so index 0 is 1.75 s and index 2 is
                // 2.25 s. The dropdown options must stay in this order.
                Settings.OptimumSolveTime = 1.75f + 0.25f * OstDropdown.value;
            }
            else if (DropdownName == "GameLenght")
            {
                // The index maps to whole minutes in seconds, so index 0 is 60 and index 3 is 240.
                // Awake divides by 60 to find the label again.
                Settings.GameLenght = 60 + 60 * LenghtDropdown.value;
            }
        }

        /// <summary>
        /// Import Questions Database.
        /// </summary>
        public void OnClickUploadData()
        {
            string[] paths = StandaloneFileBrowser.OpenFilePanel("", "", "csv", false);
            // Cancelling the dialog gives an empty array, so this branch is also the cancel case.
            if (paths.Length > 0)
            {
                // The local path is turned into a file URI before it is passed to the importer.
                CSVImporter.ImportQuestions(new Uri(paths[0]).AbsoluteUri, ',', QuestionDatabase);
            }
            else
            {
                Debug.Log("Unable to open file");
            }
        }

        /// <summary>
        /// Import Settings.
        /// </summary>
        public void OnClickUploadSettings()
        {
            string[] paths = StandaloneFileBrowser.OpenFilePanel("", "", "csv", false);
            if (paths.Length > 0)
            {
                CSVImporter.ImportConfig(new Uri(paths[0]).AbsoluteUri, ',', Settings);
            }
            else
            {
                Debug.Log("Unable to open file");
            }
        }

        /// <summary>
        /// Export Database.
        /// </summary>
        public void OnClickDownloadData()
        {
            string filePath = StandaloneFileBrowser.SaveFilePanel("", "", "Questions", "csv");
            // An empty path means the save dialog was cancelled.
            if (filePath.Length > 0)
            {
                CSVImporter.SaveQuestions(',', QuestionDatabase.LoadedQuestions, filePath);
            }
            else
            {
                Debug.Log("Unable to open file");
            }
        }

        /// <summary>
        /// Export Score Leaderboard
        /// </summary>
        public void OnClickDownloadScores()
        {
            string filePath = StandaloneFileBrowser.SaveFilePanel("", "", "Scores", "csv");
            if (filePath.Length > 0)
            {
                CSVImporter.SaveHighscores(',', Score.database, filePath);
            }
            else
            {
                Debug.Log("Unable to open file");
            }
        }

        /// Close game
        public void OnClickClose()
        {
            Application.Quit();
        }

        /// <summary>
        /// When the score changes.
        /// </summary>
        public void OnScoreChanged()
        {
            HighScorePlayer.text = Score.GetLeaderboardTopPlayerName();
            HighScore.text = Score.GetHighestScoreEver().ToString();
        }

        /// <summary>
        /// We ran out of questions.
        /// </summary>
        public void OnOutofQuestions()
        {
            DoozyUI.UIManager.ShowUiElement("OutOfQuestions", "MathMVP");
        }

        /// <summary>
        /// Immediately save values when exiting settings.
        /// </summary>
        public void OnClickSettingsBack()
        {
            // Changes made in the settings screen are written out here, when the player leaves
            // that screen.
            Settings.SaveValues();
        }

        #endregion
    }
}

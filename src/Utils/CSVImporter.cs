using MathMVP.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace MathMVP.Utils
{
	/// <summary>
	/// Reads and writes the CSV data needed by the game.
	/// </summary>
	public static class CSVImporter
	{
		//CSV File for game data
		/// <summary>
		/// First field of the question header row; data is read only from the lines after it.
		/// </summary>
		private const String parse_start_Questions = "Dificulty";
		private const String parse_start_Settings = "Starting Dificulty";

		/// <summary>
		/// Column positions in each question row; the correct answer sits before the three wrong
		/// answers.
		/// </summary>
		private const int id_dificulty      = 0;
		private const int id_questionText   = 1;
		private const int id_answer			= 2;
		private const int id_wrongAnswer1   = 3;
		private const int id_wrongAnswer2	= 4;
		private const int id_wrongAnswer3	= 5;

		//CSV File for app settings
		private const int id_StartingDificulty = 0;
		private const int id_OstInitial  = 1;
		private const int id_DifficulLvl1 = 2;
		private const int id_DifficulLvl2 = 3;
		private const int id_DifficulLvl3 = 4;
		private const int id_DifficulLvl4 = 5;
		private const int id_DifficulLvl5 = 6;
		private const int id_DifficulLvl6 = 7;
		private const int id_DifficulLvl7 = 8;
		private const int id_DifficulLvl8 = 9;

		/// <summary>
		/// Parses the question lines following the header into the question database.
		/// </summary>
		/// <param name="pathToCSV">Path to CSV.</param>
		/// <param name="separator">Separator.</param>
		/// <param name="database">Database that receives the questions.</param>
		public static bool ImportQuestions(string pathToCSV, char separator, QuestionDatabase database)
		{
            WWW reader = new WWW(pathToCSV);
            string[] lines = reader.text.Split('\n');
			bool beggin_parse = false;

			// The rows are read into a new list that replaces the old one only once all are read,
			// so a failed import keeps the old questions and skips SaveValues.
			List<Question> questions = new List<Question>();

			foreach (var line in lines)
			{
				// Trim drops the '\r' left by CRLF line endings before splitting.
				string[] dataLine = line.Trim().Split(separator);

				if (!beggin_parse)
				{
					// Lines before the header are ignored; without a header, as in a file that
					// can't be read, the import fails and the old questions stay.
					if (!dataLine[0].Equals(parse_start_Questions))
						continue;

					beggin_parse = true;
				}
				else if (line.Trim() != String.Empty)
				{
					// Empty lines are skipped. Only a row with fewer than six fields throws, and
					// that aborts the whole import.
					try
					{
						//Create a new question
						Question question = new Question();

						// A field that fails to parse is left at 0 without error.
						int.TryParse(dataLine[id_dificulty], out question.Difficulty);
						question.QuestionText = dataLine[id_questionText];

						question.WrongAnswer = new float[3];
						float.TryParse(dataLine[id_wrongAnswer1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out question.WrongAnswer[0]);
						float.TryParse(dataLine[id_wrongAnswer2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out question.WrongAnswer[1]);
						float.TryParse(dataLine[id_wrongAnswer3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out question.WrongAnswer[2]);

						float.TryParse(dataLine[id_answer], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out question.CorrectAnswer);

						//Add the question to the list
						questions.Add(question);
					}
					catch (Exception)
					{
						Debug.LogError("Error found parsing settings.");

						return false;
					}
				}
			}//EOF foreach

			if (!beggin_parse)
			{
				return false;
			}
			database.LoadedQuestions = questions;
			database.SaveValues();

			return true;
		}
		
		public static bool ImportConfig (string pathToCSV, char separator, AppSettings settings)
		{
            WWW reader = new WWW(pathToCSV);
            string[] lines = reader.text.Split('\n');
			bool beggin_parse = false;
			
			foreach (var line in lines)
			{
				string[] dataLine = line.Trim().Split(separator);
				
				if (!beggin_parse)
				{
					if (!dataLine[0].Equals(parse_start_Settings))
						continue;
					
					beggin_parse = true;
				}
				else if (line.Trim() != String.Empty)
				{
					try
					{
						// Every row after the header overwrites the same settings, so the last row
						// wins.
						int.TryParse(dataLine[id_StartingDificulty], out settings.StartingDificultyLevel);
						float.TryParse(dataLine[id_OstInitial], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out settings.OSTMargin);
						int.TryParse(dataLine[id_DifficulLvl1], out settings.DificultyLevel1);
						int.TryParse(dataLine[id_DifficulLvl2], out settings.DificultyLevel2);
						int.TryParse(dataLine[id_DifficulLvl3], out settings.DificultyLevel3);
						int.TryParse(dataLine[id_DifficulLvl4], out settings.DificultyLevel4);
						int.TryParse(dataLine[id_DifficulLvl5], out settings.DificultyLevel5);
						int.TryParse(dataLine[id_DifficulLvl6], out settings.DificultyLevel6);
						int.TryParse(dataLine[id_DifficulLvl7], out settings.DificultyLevel7);
						int.TryParse(dataLine[id_DifficulLvl8], out settings.DificultyLevel8);
					}
					catch (Exception) {
						Debug.LogError ("Error found parsing settings.");
						
						return false;
					}
				}
			}//EOF foreach
			
			return true;
		}

		public static void SaveQuestions(char separator, List<Question> questions, string path)
		{
			//Header of the csv
			var headers = new []
							{
				parse_start_Questions,
                "Sum",
                "Answer",
                "Wrong Answer 1",
                "Wrong Answer 2",
                "Wrong Answer 3"
            };

            // The first header field must stay parse_start_Questions so ImportQuestions can find
            // where the data starts.
            var csv = string.Join(",", headers);

            if(questions.Count > 0)
				csv += '\n';

            foreach (var question in questions)
			{
				
				csv += question.Difficulty.ToString();
                csv += ',';
                csv += question.QuestionText;
                csv += ',';
                // Decimals are written, and read back, with a point in every locale, since a comma
                // separates the fields.
                csv += question.CorrectAnswer.ToString(CultureInfo.InvariantCulture);
                csv += ',';
                csv += question.WrongAnswer[0].ToString(CultureInfo.InvariantCulture);
                csv += ',';
                csv += question.WrongAnswer[1].ToString(CultureInfo.InvariantCulture);
                csv += ',';
                csv += question.WrongAnswer[2].ToString(CultureInfo.InvariantCulture);

				// No newline after the last row, so reading the file back never meets an empty
				// trailing line.
				if (question != questions[questions.Count - 1])
					csv += '\n';
			}

            // An empty path builds the text but writes nothing.
            if (path != String.Empty)
                File.WriteAllText(path, csv);
        }

		public static void SaveHighscores(char separator, List<HighScoreEntry> database, string path)
		{
			//Header of the csv
			var headers = new[]
							{
				"Time Stamp",
				"Player Name",
				"Game Type",
				"Game Lenght",
				"Optimun Solve Time",
				"High Score",
				"Questions Right",
				"Questions Wrong",
			};

			var csv = string.Join(",", headers);

			if (database.Count > 0)
				csv += '\n';

			foreach (var result in database)
			{

				csv += result.Timestamp;
				csv += ',';
				csv += result.Name;
				csv += ',';
				csv += result.GameType;
				csv += ',';
				csv += result.GameLenght;
				csv += ',';
				csv += result.OptimumSolveTime;
				csv += ',';
				csv += result.HighScore;
				csv += ',';
				csv += result.QuestionsRight;
				csv += ',';
				csv += result.QuestionsWrong;

				if (result != database[database.Count - 1])
					csv += '\n';
			}

			if (path != String.Empty)
				System.IO.File.WriteAllText(path, csv);
		}
	}
}

/*
 * Shared base of the game modes. It draws which direction holds the right answer, moves the
 * difficulty level after each answer, and then picks the question for that level. The subclasses
 * reset highScore, timeToAnswer and currentDificultyLevel when a game starts, and at the end they
 * record highScore as the highest level reached.
 */
using MathMVP.Auxiliary;
using MathMVP.Data;
using MathMVP.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MathMVP.GameModes
{
    public class BasicMode : MonoBehaviour
    {
        //Game data
        public AppSettings Settings;
        public QuestionDatabase QuestionDatabase;
        public HighScore Score;
        public GameEvent OnStart;
        public SoundManager SoundManager;
        public Text DebugDificulty;
        public InputField CurrentPlayerName;
        public Text ResultsText;

        /// <summary>
        /// Highest difficulty level reached in the current game, which is the score recorded at the
        /// end.
        /// </summary>
        protected int highScore;
        protected float timeToAnswer;
        protected int currentDificultyLevel = 1;


        protected Question.AnswerScheme SetAnswerSchemeForNewQuestion(int amountOfAnswers)
        {
            Question.AnswerScheme CurrentAnswerScheme = new Question.AnswerScheme();

            CurrentAnswerScheme.Up = false;
            CurrentAnswerScheme.Down = false;
            CurrentAnswerScheme.Left = false;
            CurrentAnswerScheme.Right = false;

            // Random.Range with ints excludes the upper bound, so 3 answers give 0 to 2 and Down
            // is never correct, and 4 answers cover all four directions. A larger count can leave
            // every flag false.
            int rand = Random.Range(0, amountOfAnswers);
            if (rand == 0)
            { 
                CurrentAnswerScheme.Up = true;
            }
            else if (rand == 1)
            {
                CurrentAnswerScheme.Left = true;
            }
            else if (rand == 2)
            {
                CurrentAnswerScheme.Right = true;
            }
            else if (rand == 3)
            {
                CurrentAnswerScheme.Down = true;
            }

            return CurrentAnswerScheme;
        }

        protected Question DiscoverNextQuestion(float Time, bool IsCorrect)
        {
            //The closer the Time is, more we increase our seed..
            if (Time <= Settings.OptimumSolveTime - Settings.OSTMargin)
            {
                Debug.Log("Super Quick!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel1;
                    // This only marks the next positive sound as the fast one; it plays nothing
                    // itself.
                    SoundManager.PlaySuperPositiveSound();
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel2;
                }
            }
            else if (Time > Settings.OptimumSolveTime - Settings.OSTMargin && Time <= Settings.OptimumSolveTime)
            {
                Debug.Log("Quick!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel3;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel4;
                }
            }
            else if (Time > Settings.OptimumSolveTime && Time <= Settings.OptimumSolveTime + Settings.OSTMargin)
            {
                Debug.Log("Slow!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel5;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel6;
                }
            }
            else if (Time > Settings.OptimumSolveTime + Settings.OSTMargin)
            {
                Debug.Log("Really Slow!");
                if (IsCorrect)
                {
                    currentDificultyLevel += Settings.DificultyLevel7;
                }
                else
                {
                    currentDificultyLevel += Settings.DificultyLevel8;
                }
            }
            else
            {
                Debug.Log("Something went off!");
            }

            // A quick right answer from level 1 with the default step of 97 gives 98. A slow wrong
            // answer with the default step of -62 from level 20 gives -42, which this resets to 1.
            if (currentDificultyLevel <= 0)
            {
                currentDificultyLevel = 1;
                Debug.Log("Dificulty went below 0 setting difficulty level to 1.");
            }

            if(currentDificultyLevel > highScore)
            {
                highScore = currentDificultyLevel;
            }

            // Only an exact difficulty match counts. With no match, null is returned, which
            // QuestionDatabase.SetQuestion treats as running out of questions.
            Question nextQuestion = QuestionDatabase.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel);
            if(nextQuestion == null)
            {
                Debug.LogError("Not enought questions..");
            }
            
            DebugDificulty.text = "  Current Difficulty: " + currentDificultyLevel;

            return nextQuestion;
        }
    }
}

/*
 * Runs a round in which the correct answer sits in one of four directions. StartGame resets the
 * counters, reloads the questions and shows the one at the starting level. A direction press is
 * scored once, raises OnAnswer and freezes the answer timer. The UI then calls
 * OnOkAnimationStarted, which adjusts the difficulty and picks the next question, and then
 * UIAnswerAnimationFinished, which shows it and restarts the timer, so the two must come in that
 * order. GameEnd records the highest level reached with the player's name.
 */
using MathMVP.Auxiliary;
using MathMVP.Data;
using UnityEngine;

namespace MathMVP.GameModes
{
    public class FourUp : BasicMode
    {
        public bool isStarted;
        public AnswerGameEvent OnAnswer;

        /// <summary>
        /// While false, the timer runs and presses are scored; each accepted press sets it, and the
        /// animation callbacks clear it.
        /// </summary>
        bool lockTime = false;
        bool wasLastQuestionRight = false;

        /// <summary>
        /// Chosen in OnOkAnimationStarted and shown in UIAnswerAnimationFinished. Before the first
        /// pick it is null, so showing it would make SetQuestion raise the run-out event.
        /// </summary>
        private Question nextQuestion;
        string gameType = "4 Up";
        int questionsGotRight;
        int questionsGotWrong;


        private void Start()
        {
        }

        private void Update()
        {
            if (!lockTime)
            {
                timeToAnswer += Time.deltaTime;
            }
        }

        public void StartGame()
        {
            currentDificultyLevel = Settings.StartingDificultyLevel;
            timeToAnswer = 0;
            lockTime = false;
            highScore = 0;
            questionsGotRight = 0;
            questionsGotWrong = 0;

            QuestionDatabase.LoadFromJson();
            // The first question is the first one in the list at exactly the starting level; if
            // none is there, the run-out event ends the game at once.
            QuestionDatabase.SetQuestion(QuestionDatabase.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel), SetAnswerSchemeForNewQuestion(4));

            wasLastQuestionRight = false;
            isStarted = true;
            OnStart.Raise();
        }

        public void UpSelected()
        {
            // Only the first press per question is scored; later presses while locked fall through
            // to the score update below.
            if (!lockTime)
            {
                if (QuestionDatabase.GetQuestion().Scheme.Up)
                {
                    questionsGotRight++;
                }
                else
                {
                    questionsGotWrong++;
                }
                // Position 1 marks up; the other handlers pass 3 for right, 2 for left and 4 for
                // down.
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Up, 1);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Up;
            }
            lockTime = true;

            // This runs on every press, locked or not, and records the level held when the answer
            // is given, before DiscoverNextQuestion changes it.
            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
            {
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
            }
        }

        public void RightSelected()
        {
            if (!lockTime)
            {
                if (QuestionDatabase.GetQuestion().Scheme.Right)
                {
                    questionsGotRight++;
                }
                else
                {
                    questionsGotWrong++;
                }
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Right, 3);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Right;
            }

            lockTime = true;
            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
            {
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
            }
        }

        public void LeftSelected()
        {
            if (!lockTime)
            {
                if (QuestionDatabase.GetQuestion().Scheme.Left)
                {
                    questionsGotRight++;
                }
                else
                {
                    questionsGotWrong++;
                }

                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Left, 2);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Left;
            }
            lockTime = true;

            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
            {
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
            }
        }

        public void DownSelected()
        {
            if (!lockTime)
            {
                if (QuestionDatabase.GetQuestion().Scheme.Down)
                {
                    questionsGotRight++;
                }
                else
                {
                    questionsGotWrong++;
                }

                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Down, 4);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Down;
            }
            lockTime = true;

            if (currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
            {
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
            }
        }

        public void OnOkAnimationStarted()
        {
            nextQuestion = DiscoverNextQuestion(timeToAnswer, wasLastQuestionRight);
        }

        public void UIAnswerAnimationFinished()
        {
            if (!isStarted) { return; }
            Debug.Log("Current time:" + timeToAnswer);
            Debug.Log("Question Changed!");
            timeToAnswer = 0;
            lockTime = false;
            QuestionDatabase.SetQuestion(nextQuestion, SetAnswerSchemeForNewQuestion(4));
            Debug.Log("CurrentDificulty" + currentDificultyLevel);
        }

        public void UIQuestionDisplayAnimationFinished()
        {
            if (!isStarted) { return; }
            Debug.Log("Question Changed!");
            // Restarting the timer here makes the answer time count from when the question has
            // finished appearing.
            timeToAnswer = 0;
            lockTime = false;
        }

        public void GameEnd()
        {
            // The guard makes repeated calls register the game only once.
            if (isStarted)
            {
                Debug.Log("End game..");
                ResultsText.text = highScore.ToString();

                Score.RegisterScore(highScore, CurrentPlayerName.text, Settings, questionsGotRight, questionsGotWrong,gameType);

                isStarted = false;
                timeToAnswer = 0;
                highScore = 0;

                questionsGotRight = 0;
                questionsGotWrong = 0;

                // Setting the lock stops the timer in Update until the next StartGame.
                lockTime = true;
                currentDificultyLevel = Settings.StartingDificultyLevel;
            }
        }
    }
}

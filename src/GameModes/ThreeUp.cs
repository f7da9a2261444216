/*
 * Runs a round in which the correct answer sits in one of three directions: up, left or right.
 * There is no down handler, and the answer scheme is drawn from three values. A press is scored
 * only while the timer is unlocked; it raises OnAnswer and locks the timer. OnOkAnimationStarted
 * then picks the next question from the answer time and correctness, and UIAnswerAnimationFinished
 * shows it and restarts the timer. GameEnd registers the highest level reached and resets the
 * round.
 */
using MathMVP.Auxiliary;
using MathMVP.Data;
using MathMVP.Managers;
using UnityEngine;
namespace MathMVP.GameModes
{
    public class ThreeUp : BasicMode
    {
        public bool isStarted;
        public AnswerGameEvent OnAnswer;

        bool lockTime = false;
        bool wasLastQuestionRight = false;

        /// <summary>
        /// Filled by OnOkAnimationStarted and consumed by UIAnswerAnimationFinished. If the latter
        /// runs first, the null or previous pick is shown, and null raises the run-out event.
        /// </summary>
        private Question nextQuestion;

        string gameType = "3 Up";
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
            if(Settings == null)
            {
                Debug.LogError("Can't find settings..");
            }

            if (QuestionDatabase == null)
            {
                Debug.LogError("Can't find questions..");
            }

            currentDificultyLevel = Settings.StartingDificultyLevel;
            timeToAnswer = 0;
            lockTime = false;
            highScore = 0;
            questionsGotRight = 0;
            questionsGotWrong = 0;

            // Reloading here makes the list match the file at the start of each game.
            QuestionDatabase.LoadFromJson();

            if (QuestionDatabase.LoadedQuestions == null)
            {
                Debug.LogError("Problem loading questions..");
            }

            // SetAnswerSchemeForNewQuestion(3) draws 0 to 2, so the correct answer is up, left or
            // right, matching the three handlers.
            QuestionDatabase.SetQuestion(QuestionDatabase.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel), SetAnswerSchemeForNewQuestion(3));
            
            wasLastQuestionRight = false;
            isStarted = true;
            Debug.Log("Error on event raise");
            OnStart.Raise();
        }

        public void UpSelected()
        {
            // Once the timer is locked, further presses are not scored; only the two animation
            // callbacks clear the lock.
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
                OnAnswer.Raise(QuestionDatabase.GetQuestion().Scheme.Up, 1);
                wasLastQuestionRight = QuestionDatabase.GetQuestion().Scheme.Up;
            }
            lockTime = true;

            // This runs for every press, even locked ones, and keeps the highest level seen at
            // answer time.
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
                // Position 3 marks right, 1 up and 2 left, the same numbers the four-direction
                // modes use.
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

        public void UIAnswerAnimationFinished()
        {
            if (!isStarted) { return; }
            Debug.Log("Current time:" + timeToAnswer);
            Debug.Log("Question Changed!");
            timeToAnswer = 0;
            lockTime = false;
            QuestionDatabase.SetQuestion(nextQuestion, SetAnswerSchemeForNewQuestion(3));
            Debug.Log("CurrentDificulty" + currentDificultyLevel);
        }

        public void OnOkAnimationStarted()
        {
            // Adjusts currentDificultyLevel and highScore now, from the time frozen at the press,
            // so the debug difficulty text changes as the animation starts.
            nextQuestion = DiscoverNextQuestion(timeToAnswer, wasLastQuestionRight);
        }

        public void UIQuestionDisplayAnimationFinished()
        {
            if (!isStarted) { return; }
            Debug.Log("Question Changed!");
            // Starts the answer time over once the question has finished appearing.
            timeToAnswer = 0;
            lockTime = false;
        }

        public void GameEnd()
        {
            // Guarded so that only a running game is registered and repeated calls do nothing.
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

                lockTime = true;
                currentDificultyLevel = Settings.StartingDificultyLevel;
            }
        }
    }
}

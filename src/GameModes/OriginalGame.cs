/*
 * Runs a round with four answer directions in which wrong presses do not close the question: each
 * press is scored and raises OnAnswer until the right direction is chosen.
 * UIAnswerAnimationFinished then adjusts the difficulty from the answer time and the last press,
 * shows the next question, restarts the timer and reopens answering. No separate callback picks
 * the question ahead. GameEnd records the highest level reached with the player's name and resets
 * the round.
 */
using MathMVP.Auxiliary;
using MathMVP.Data;
using UnityEngine;

namespace MathMVP.GameModes
{
    public class OriginalGame : BasicMode
    {
        public bool isStarted;
        public AnswerGameEvent OnAnswer;

        /// <summary>
        /// Any press stops the timer, and only UIAnswerAnimationFinished or
        /// UIQuestionDisplayAnimationFinished restarts it.
        /// </summary>
        bool lockTime = false;
        /// <summary>
        /// Set by a right press. While it is true, every direction handler returns at once;
        /// UIAnswerAnimationFinished clears it.
        /// </summary>
        bool wasLastQuestionRight = false;

        string gameType = "Original";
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
            // Starts at the first question whose difficulty equals the starting level; if none
            // matches, SetQuestion raises the run-out event straight away.
            QuestionDatabase.SetQuestion(QuestionDatabase.LoadedQuestions.Find(q => q.Difficulty == currentDificultyLevel), SetAnswerSchemeForNewQuestion(4));

            wasLastQuestionRight = false;
            isStarted = true;
            OnStart.Raise();
        }

        /// <summary>
        /// Answers are not gated by lockTime here, so each press while the question is open counts
        /// and raises another answer. Once the right one is picked, presses wait for the next
        /// question.
        /// </summary>
        public void UpSelected()
        {
            if (wasLastQuestionRight) { return; }
            // A wrong press still counts here, so several wrong presses on one question add
            // several to questionsGotWrong.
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
            lockTime = true;
        }

        public void DownSelected()
        {
            if (wasLastQuestionRight) { return; }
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
            lockTime = true;
        }

        public void RightSelected()
        {
            if (wasLastQuestionRight) { return; }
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
            lockTime = true;
        }
        public void LeftSelected()
        {
            if (wasLastQuestionRight) { return; }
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
            lockTime = true;
        }

        public void UIAnswerAnimationFinished()
        {
            if (!isStarted) { return; }
            Debug.Log("Current time:" + timeToAnswer);
            // Uses wasLastQuestionRight as the last press left it, so the difficulty step depends
            // on whether the most recent press was right; it is reset just after.
            Question nextQuestion = DiscoverNextQuestion(timeToAnswer, wasLastQuestionRight);
            Debug.Log("Question Changed!");
            timeToAnswer = 0;
            lockTime = false;
            wasLastQuestionRight = false;
            QuestionDatabase.SetQuestion(nextQuestion, SetAnswerSchemeForNewQuestion(4));

            Debug.Log("Raised");
            
            // Recorded after DiscoverNextQuestion, so this holds the level reached after the
            // answer rather than the one the answer was given at.
            if(currentDificultyLevel > Settings.CurrentScore_RuntimeValue)
            {
                Settings.CurrentScore_RuntimeValue = currentDificultyLevel;
            }
        }

        public void UIQuestionDisplayAnimationFinished()
        {
            if (!isStarted) { return; }
            Debug.Log("Question Changed!");
            timeToAnswer = 0;
            lockTime = false;
        }

        public void GameEnd()
        {
            // Only a running game is registered, so a second call does nothing.
            if (isStarted)
            {
                Debug.Log("End game..");
                ResultsText.text = highScore.ToString();

                Score.RegisterScore(highScore, CurrentPlayerName.text, Settings, questionsGotRight, questionsGotWrong, gameType);
                

                isStarted = false;
                timeToAnswer = 0;
                highScore = 0;

                questionsGotRight = 0;
                questionsGotWrong = 0;

                // Stops the timer until StartGame clears the lock.
                lockTime = true;
                currentDificultyLevel = Settings.StartingDificultyLevel;
            }
        }
    }
}

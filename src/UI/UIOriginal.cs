/*
 * Runs a question screen whose four answer boxes sit at the top, bottom, left and right edges.
 * SetUIForCurrentQuestion pulls a question from QuestionDatabase, shuffles and fills the answer
 * texts, resets their colour and restarts each box. It then anchors the correct answer to the
 * direction flagged by the question's Scheme and records which Text sits at each direction.
 * AnimateAnswer, reached through the four direction handlers, reads the Text at the picked
 * direction, colours it red with a negative sound for a wrong answer or green with a positive
 * sound for the correct one, and hides that box. isGameStarted, set by NotifyUIGameStarted and
 * cleared by OnGameEnd, gates both methods, so the game must be started and a question set up
 * before any pick.
 */
using MathMVP.Data;
using MathMVP.Managers;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using UIManager = DoozyUI.UIManager;

namespace MathMVP.UI
{
    public class UIOriginal : MonoBehaviour
    {
        //We need this to play SFX/Music
        public SoundManager SoundManager;
        public AppSettings Settings;

        //We need this to pull new/existing questions
        public QuestionDatabase QuestionDatabase;
        //UI Elements that are useful for our UI logic
        public Text AnswerCorrect;
        /// <summary>
        /// Each answer Text sits on a parent object whose RectTransform and UIElement position,
        /// show and hide the whole box, while the Text's own colour marks the result.
        /// </summary>
        public Text AnswerWrong1;
        public Text AnswerWrong2;
        public Text AnswerWrong3;
        public Text ScoreText;
        public Text QuestionText;

        /// <summary>
        /// Direction of a pick; AnimateAnswer maps each value to one of the four position fields
        /// below.
        /// </summary>
        public enum AnswerPositions
        {
            Top = 0,
            Bottom = 1,
            Right = 2,
            Left = 3
        }

        //tempValue
        private bool isGameStarted;

        /// <summary>
        /// Which Text currently sits at each direction; SetUIForCurrentQuestion writes these,
        /// AnimateAnswer reads them, and they are null until the first question is set up.
        /// </summary>
        private Text topElement;
        private Text leftElement;
        private Text rightElement;
        private Text bottomElement;

        #region UI Animation Method

        //Animate Up Answer
        public void AnimateAnswerUp()
        {
            AnimateAnswer(AnswerPositions.Top);
        }
        public void AnimateAnswerDown()
        {
            AnimateAnswer(AnswerPositions.Bottom);
        }
        public void AnimateAnswerLeft()
        {
            AnimateAnswer(AnswerPositions.Left);
        }
        public void AnimateAnswerRight()
        {
            AnimateAnswer(AnswerPositions.Right);
        }
        //Generic method for animating/checking answers
        public void AnimateAnswer(AnswerPositions Position)
        {
            //If our game has not started, leave this method
            if (isGameStarted == false)
                return;

            //Get the key gameobject from the position enum
            string value;

            // Any value other than Top, Bottom or Right falls through to the else and reads
            // leftElement.
            if (Position == AnswerPositions.Top)
            {
                value = topElement.text;
            }
            else if (Position == AnswerPositions.Bottom)
            {
                value = bottomElement.text;
            }
            else if (Position == AnswerPositions.Right)
            {
                value = rightElement.text;
            }
            else
            {
                value = leftElement.text;
            }

            //Check if it is a wrong answer
            if (value == AnswerWrong1.text)
            {
                // Matching is by displayed text against Wrong1, Wrong2, then Wrong3, and a pick
                // matching none of them counts as correct; the pick is not compared with
                // AnswerCorrect's text directly.
                AnswerWrong1.color = Color.red;
                AnswerWrong1.transform.parent.GetComponent<UIElement>().Hide(false);
                SoundManager.PlayNegativeSound();
            }
            else if (value == AnswerWrong2.text)
            {
                AnswerWrong2.color = Color.red;
                AnswerWrong2.transform.parent.GetComponent<UIElement>().Hide(false);
                SoundManager.PlayNegativeSound();
            }
            else if (value == AnswerWrong3.text)
            {
                AnswerWrong3.color = Color.red;
                AnswerWrong3.transform.parent.GetComponent<UIElement>().Hide(false);
                SoundManager.PlayNegativeSound();
            }
            else
            {
                // Both outcomes hide the picked box; the red or green colour stays until
                // SetUIForCurrentQuestion resets it to yellow.
                AnswerCorrect.color = Color.green;
                AnswerCorrect.transform.parent.GetComponent<UIElement>().Hide(false);
                SoundManager.PlayPositiveSound();
            }
        }

        //Initialize UI Elements for a new Question
        //UI Elements Such as.. Text fields
        //Position, color of answer boxes.. etc
        public void SetUIForCurrentQuestion()
        {
            // Nothing is drawn before NotifyUIGameStarted or after OnGameEnd.
            if (isGameStarted == false)
                return;

            //Get a new question
            Question question = QuestionDatabase.GetQuestion();

            //If there is nothing in the database, stop this method
            if (question == null)
            {
                //we have an empty db
                return;
            }

            // The question text is shown exactly as stored, with no rewriting.
            QuestionText.text = question.QuestionText;

            //Randomize wrong answers
            for (int i = 0; i < question.WrongAnswer.Length - 1; i++)
            {
                // Random.Range with int arguments excludes the max, so the max is the length. The
                // array needs at least 3 entries, and the shuffle changes the question's own array.
                float temp = question.WrongAnswer[i];
                // With three wrong answers the loop runs for i = 0 and 1: first index 0 swaps with
                // any of 0 to 2, then index 1 swaps with 1 or 2.
                int random = Random.Range(i, question.WrongAnswer.Length);
                question.WrongAnswer[i] = question.WrongAnswer[random];
                question.WrongAnswer[random] = temp;
            }

            //Update UI Elements
            AnswerCorrect.text = question.CorrectAnswer.ToString();
            AnswerWrong1.text = question.WrongAnswer[0].ToString();
            // Index 1 feeds AnswerWrong3 and index 2 feeds AnswerWrong2; after the shuffle each
            // wrong field still gets a random entry.
            AnswerWrong3.text = question.WrongAnswer[1].ToString();
            AnswerWrong2.text = question.WrongAnswer[2].ToString();

            //Change Colors back
            AnswerCorrect.color = new Color(238 / 255f, 212 / 255f, 0);
            // The Color constructor takes values from 0 to 1, so the 0 to 255 values are scaled.
            AnswerWrong1.color = new Color(238 / 255f, 212 / 255f, 0);
            AnswerWrong2.color = new Color(238 / 255f, 212 / 255f, 0);
            AnswerWrong3.color = new Color(238 / 255f, 212 / 255f, 0);

            //From Animating
            AnswerCorrect.transform.parent.GetComponent<RectTransform>()
                .anchoredPosition = new Vector2(1000, 1000);
            // anchoredPosition is an offset from the box's anchor, so each box is set 1000 units
            // right of and above its anchor before the hide and show calls; the anchors themselves
            // are set further below.
            AnswerWrong1.transform.parent.GetComponent<RectTransform>()
                .anchoredPosition = new Vector2(1000, 1000);
            AnswerWrong2.transform.parent.GetComponent<RectTransform>()
                .anchoredPosition = new Vector2(1000, 1000);
            AnswerWrong3.transform.parent.GetComponent<RectTransform>()
                .anchoredPosition = new Vector2(1000, 1000);

            // Hiding and then showing restarts each box's show state, bringing back boxes hidden
            // by picks on the previous question.
            AnswerCorrect.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong1.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong2.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong3.transform.parent.GetComponent<UIElement>().Hide(true);

            AnswerCorrect.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong1.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong2.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong3.transform.parent.GetComponent<UIElement>().Show(true);

            //Set poistions
            if (question.Scheme.Up == true)
            {
                //Correct Answer
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.9171852f);
                // anchorMin and anchorMax get the same point so the box is pinned rather than
                // stretched. The four points used are top (y 0.917), bottom (y 0.122), left (x
                // 0.114) and right (x 0.848), and each block puts the correct answer at its
                // flagged direction and the wrong answers in the other three.
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.9171852f);
                topElement = AnswerCorrect;

                //Wrong1
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.8483889f, 0.5f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.8483889f, 0.5f);
                rightElement = AnswerWrong1;

                //Wrong2
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.114f, 0.5f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.114f, 0.5f);
                leftElement = AnswerWrong2;

                //Wrong3
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.1224074f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.1224074f);
                bottomElement = AnswerWrong3;
            }

            // The blocks are separate ifs, so with several flags set the last matching block
            // decides the layout and the position fields. Here AnswerWrong1 goes top, AnswerWrong3
            // right and AnswerWrong2 left, whatever the labels say.
            if (question.Scheme.Down == true)
            {
                //Correct Answer
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.1224074f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.1224074f);
                bottomElement = AnswerCorrect;

                //Wrong1
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.9171852f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.9171852f);
                topElement = AnswerWrong1;

                //Wrong2
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.8483889f, 0.5f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.8483889f, 0.5f);
                rightElement = AnswerWrong3;

                //Wrong3
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.114f, 0.5f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.114f, 0.5f);
                leftElement = AnswerWrong2;
            }

            // AnswerWrong1 goes top, AnswerWrong3 bottom and AnswerWrong2 left.
            if (question.Scheme.Right == true)
            {
                //Correct Answer
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.8483889f, 0.5f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.8483889f, 0.5f);
                rightElement = AnswerCorrect;

                //Wrong1
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.9171852f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.9171852f);
                topElement = AnswerWrong1;

                //Wrong2
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.1224074f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.1224074f);
                bottomElement = AnswerWrong3;

                //Wrong3
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.114f, 0.5f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.114f, 0.5f);
                leftElement = AnswerWrong2;
            }


            // AnswerWrong1 goes top, AnswerWrong3 right and AnswerWrong2 bottom.
            if (question.Scheme.Left == true)
            {
                //Correct Answer
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.114f, 0.5f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.114f, 0.5f);
                leftElement = AnswerCorrect;

                //Wrong1
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.9171852f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.9171852f);
                topElement = AnswerWrong1;

                //Wrong2
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.8483889f, 0.5f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.8483889f, 0.5f);
                rightElement = AnswerWrong3;

                //Wrong3
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.1224074f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.1224074f);
                bottomElement = AnswerWrong2;
            }
        }
        #endregion

        #region Client Facing Methods

        //Clean up UI
        //Important for the UI to look good for the user
        //Game over animation
        public void OnGameEnd()
        {
            //If game has already ended, dont do anything but terminate this method
            if (isGameStarted == false)
                return;
            // Clearing the flag first makes later calls to OnGameEnd, AnimateAnswer and
            // SetUIForCurrentQuestion return early. The game screen and four option panels are
            // then hidden by name in the MathMVP category before the menu and results are shown.
            Debug.Log("UI OnGameEnd..");
            isGameStarted = false;
            UIManager.HideUiElement("GameScreen", "MathMVP");
            UIManager.HideUiElement("Original-Opt1", "MathMVP");
            UIManager.HideUiElement("Original-Opt2", "MathMVP");
            UIManager.HideUiElement("Original-Opt3", "MathMVP");
            UIManager.HideUiElement("Original-Opt4", "MathMVP");
            UIManager.ShowUiElement("MainMenu-Panel", "MathMVP");
            UIManager.ShowUiElement("Results", "MathMVP");
        }


        public void NotifyUIGameStarted()
        {
            // Only sets the flag; a question appears once SetUIForCurrentQuestion is called after
            // this.
            isGameStarted = true;
        }
        #endregion

    }
}

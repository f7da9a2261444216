/*
 * Drives the three-answer game screen. SetUIForCurrentQuestion pulls a question from
 * QuestionDatabase, shuffles its wrong answers, and fills the correct answer and two wrong
 * answers. It anchors them to top, left and right slots according to the question's Scheme and
 * records which Text sits in each slot. AnimateAnswer, reached through AnimateAnswerUp, Left or
 * Right, reads the Text in the chosen slot: a wrong pick hides that answer and shows "Too High" or
 * "Too Low", and the correct pick turns green and shows PositiveCheck. Both do nothing until
 * NotifyUIGameStarted sets isGameStarted, and OnGameEnd clears it and swaps the game panels for
 * the menu and results.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using MathMVP.Data;
using MathMVP.Managers;

namespace MathMVP.UI
{
    /// <summary>
    /// UI module for 3up game mode.
    /// </summary>
    public class UI3up : MonoBehaviour
    {
        #region Variables
        public SoundManager SoundManager;
        public AppSettings Settings;
        /// <summary>
        /// List of all available <seealso cref="Question"/>.
        /// </summary>
        public QuestionDatabase QuestionDatabase;
        public Text AnswerCorrect;
        public Text AnswerWrong1;
        public Text AnswerWrong2;
        public Image AnswerBackground1;
        public Image AnswerBackground2;
        public Image AnswerBackground3;
        public Text Bang;
        public UIElement PositiveCheck;
        public Text ScoreText;
        public Text QuestionText;
        #endregion
        /// <summary>
        /// Has the game run started already?
        /// </summary>
        private bool isGameStarted = false;
        /// <summary>
        /// These slot fields record which answer Text currently occupies each position; they are
        /// set by the Scheme blocks of SetUIForCurrentQuestion and read by AnimateAnswer.
        /// </summary>
        private Text topElement;
        private Text leftElement;
        private Text rightElement;
        private Text bottomElement;
        /// <summary>
        /// Holds one flag per wrong answer, set to 1 once the Bang message has been shown for it. A
        /// repeated pick of the same wrong answer then only updates the text, and a correct pick
        /// resets both flags to 0.
        /// </summary>
        private int[] shown = new int[2];

        public enum AnswerPositions
        {
            Top,
            Bottom,
            Right,
            Left
        }

        #region Animation

        /// Detect classes are responsible to trigger correct function.
        public void AnimateAnswerUp()
        {
            // Up is mapped to the Top slot.
            AnimateAnswer(AnswerPositions.Top);
        }

        public void AnimateAnswerLeft()
        {
            AnimateAnswer(AnswerPositions.Left);
        }

        public void AnimateAnswerRight()
        {
            AnimateAnswer(AnswerPositions.Right);
        }
        /// Animates the Bang animation. 
        public void AnimateAnswer(AnswerPositions Position)
        {
            // Picks made before NotifyUIGameStarted or after OnGameEnd are ignored.
            if (!isGameStarted)
                return;

            string answerPart;
            //Find the gameobject in the current animation layout.
            if (Position == AnswerPositions.Top)
            {
                answerPart = topElement.text;
            }
            else if (Position == AnswerPositions.Bottom)
            {
                answerPart = bottomElement.text;
            }
            else if (Position == AnswerPositions.Right)
            {
                answerPart = rightElement.text;
            }
            else
            {
                answerPart = leftElement.text;
            }
            //Animate
            var playerValue = 0f;
            var correctValue = 0f;
            var bang = "Error";
            // Matching is by displayed string: a slot whose text equals neither wrong answer's
            // text falls through to the correct branch.
            if (answerPart == AnswerWrong1.text)
            {
                AnswerWrong1.transform.parent.GetComponent<UIElement>().Hide();
                //Get the numbers of the output
                float.TryParse(answerPart, out playerValue);
                // TryParse leaves 0 when parsing fails. For example, picking 12 against a correct
                // 15 gives 12 > 15 false, so "Too Low" is shown; equal values also give "Too Low".
                float.TryParse(AnswerCorrect.text, out correctValue);
                //Get the right message.
                if (playerValue > correctValue)
                {
                    bang = "Too High";
                }
                else
                    bang = "Too Low";

                //Animate Bang
                Bang.text = bang;
                // Show is only called the first time this wrong answer is picked since the last
                // correct pick.
                if (shown[0] == 0)
                    Bang.transform.parent.GetComponent<UIElement>().Show();
                shown[0] = 1;
            }
            else if (answerPart == AnswerWrong2.text)
            {
                AnswerWrong2.transform.parent.GetComponent<UIElement>().Hide();
                //Get the numbers of the output
                float.TryParse(answerPart, out playerValue);
                float.TryParse(AnswerCorrect.text, out correctValue);
                if (playerValue > correctValue)
                    bang = "Too High";
                else
                    bang = "Too Low";

                Bang.text = bang;
                //Animate Bang
                if (shown[1] == 0)
                    Bang.transform.parent.GetComponent<UIElement>().Show();
                shown[1] = 1;
            }
            else
            {
                //We hit the correct awnser.
                var backgroundImage = AnswerCorrect.transform.parent.GetComponentInChildren<Image>();
                //Change the color of the answer accordingly.
                backgroundImage.color = Color.green;
                //Animate Awn
                shown = new int[2] { 0, 0 };

                // OnOkAnimationFinished hides PositiveCheck again.
                PositiveCheck.Show();
            }
        }
        #endregion
        #region Mechanics
        public void SetUIForCurrentQuestion()
        {
            if (!isGameStarted)
                return;

            // When no question is returned, the previous question and layout stay on screen.
            Question question = QuestionDatabase.GetQuestion();
            if (question == null)
                return;
            //Set Question Up
            //Change = sign for space. Because ‘=’ to small for animation
            var sentence = question.QuestionText;
            sentence = sentence.Replace('=', ' ');
            // The equals sign becomes a space and a leading space is added, so "3+4=" is shown as
            // " 3+4 ".
            sentence = " " + sentence;
            
            QuestionText.text = sentence;
            // This is an in-place Fisher–Yates shuffle of the question's own WrongAnswer array:
            // each i swaps with a random index from i to the end, since the int Random.Range
            // excludes its upper bound. The last position is skipped because nothing remains to
            // swap with it.
            for (int i = 0; i < question.WrongAnswer.Length - 1; i++)
            {
                float temp = question.WrongAnswer[i];
                int randomIndex = UnityEngine.Random.Range(i, question.WrongAnswer.Length);
                question.WrongAnswer[i] = question.WrongAnswer[randomIndex];
                question.WrongAnswer[randomIndex] = temp;
            }
            //Set the Answers Up
            AnswerCorrect.text = question.CorrectAnswer.ToString();
            // Indices 0 and 2 are shown, so WrongAnswer needs at least three entries; with exactly
            // three, the middle shuffled value is not displayed.
            AnswerWrong1.text = question.WrongAnswer[0].ToString();
            AnswerWrong2.text = question.WrongAnswer[2].ToString();

            //Clear the color changes
            AnswerBackground1.color = new Color(133f / 255f, 133f / 255f, 133f / 255f);
            // All three backgrounds are reset to the same grey, which undoes the green set on the
            // previous correct pick.
            AnswerBackground2.color = new Color(133f / 255f, 133f / 255f, 133f / 255f);
            AnswerBackground3.color = new Color(133f / 255f, 133f / 255f, 133f / 255f);

            // Each answer is hidden and then shown again with the true argument, and the previous
            // question's Bang and PositiveCheck are hidden.
            AnswerCorrect.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong1.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong2.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerCorrect.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong1.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong2.transform.parent.GetComponent<UIElement>().Show(true);
            Bang.transform.parent.GetComponent<UIElement>().Hide();
            PositiveCheck.Hide();

            //Move Them to their new position.
            //Question up - answers 3l3r 3l3r
            if (question.Scheme.Up == true)
            {
                // Anchor min and max are set to the same point so the element is pinned there
                // rather than stretched. Three fixed points are reused across schemes: top
                // (0.4958, 0.4618), right (0.6252, 0.4005) and left (0.3751, 0.4005).
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.4617531f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.4617531f);
                topElement = AnswerCorrect;

                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.6251667f, 0.4004691f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.6251667f, 0.4004691f);
                rightElement = AnswerWrong1;

                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.3751112f, 0.4004691f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.3751112f, 0.4004691f);
                leftElement = AnswerWrong2;

            }
            //Question down - answers u ru lu
            if (question.Scheme.Down == true)
            {
                // Down has no layout, so positions and slot fields keep whatever the previous
                // question set.
                Debug.LogError("Something off happened..");
            }

            //Question right - answers lru lru
            if (question.Scheme.Right == true)
            {

                // The Scheme flags are checked independently, so if several are true, the last
                // matching block decides positions and slots.
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.6251667f, 0.4004691f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.6251667f, 0.4004691f);
                rightElement = AnswerCorrect;

                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.3751112f, 0.4004691f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.3751112f, 0.4004691f);
                leftElement = AnswerWrong1;

                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.4617531f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.4617531f);
                topElement = AnswerWrong2;
            }
            //Question left - answers ldr ldr
            if (question.Scheme.Left == true)
            {
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.3751112f, 0.4004691f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.3751112f, 0.4004691f);
                leftElement = AnswerCorrect;

                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.4617531f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.4617531f);
                topElement = AnswerWrong1;

                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.6251667f, 0.4004691f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.6251667f, 0.4004691f);
                rightElement = AnswerWrong2;
            }
        }

        /// <summary>
        /// Triggered by game end.
        /// </summary>
        public void OnGameEnd()
        {
            // The guard makes repeated game-end calls do nothing after the first.
            if (!isGameStarted)
                return;

            Debug.Log("UI OnGameEnd..");
            isGameStarted = false;
            
            //Hide the UIElements first (silly gross hardcoded.
            DoozyUI.UIManager.HideUiElement("3Up-GameScreen", "MathMVP");
            DoozyUI.UIManager.HideUiElement("3Up-Opt1", "MathMVP");
            DoozyUI.UIManager.HideUiElement("3Up-Opt2", "MathMVP");
            // These element names and the "MathMVP" category must match the names registered in
            // DoozyUI for the hide and show calls to find them.
            DoozyUI.UIManager.HideUiElement("3Up-Opt3", "MathMVP");

            //Show results and menu.
            DoozyUI.UIManager.ShowUiElement("MainMenu-Panel", "MathMVP");
            DoozyUI.UIManager.ShowUiElement("Results", "MathMVP");

        }

        public void NotifyUIGameStarted()
        {
            // This must run before SetUIForCurrentQuestion or AnimateAnswer have any effect, and
            // OnGameEnd clears the flag again.
            isGameStarted = true;
        }

        /// <summary>
        /// When it is done, blend it back in.
        /// </summary>
        public void OnBangAnimationFinished()
        {
            // The Bang message is hidden once its animation completes, ready for the next wrong
            // pick.
            Bang.transform.parent.GetComponent<UIElement>().Hide();
        } 

        public void OnOkAnimationFinished()
        {
            PositiveCheck.Hide();
        }

        #endregion
    }
}

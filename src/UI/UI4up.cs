/*
 * Runs one question screen with four answer boxes placed around a centre point.
 * SetUIForCurrentQuestion pulls a question from QuestionDatabase, shuffles and fills the answer
 * texts, and resets colours and feedback. It then pins each box to a top, bottom, left or right
 * anchor chosen by the question's Scheme and records which Text sits at each direction. The
 * direction handlers route a pick through AnimateAnswer, which reads the Text at that direction
 * and compares it with the wrong answers. A wrong pick hides that box and shows a Too High or Too
 * Low message; otherwise the correct box turns green and a check appears. The isGameStarted flag,
 * set by NotifyUIGameStarted and cleared by OnGameEnd, gates both setup and answer handling, so
 * the game must be started and a question set up before any pick.
 */
using MathMVP.Data;
using MathMVP.Managers;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using UIManager = DoozyUI.UIManager;

namespace MathMVP.UI
{
    public class UI4up : MonoBehaviour
    {
        //We need this to play SFX/Music
        public SoundManager SoundManager;
        public AppSettings Settings;

        //We need this to pull new/existing questions
        public QuestionDatabase QuestionDatabase;
        //UI Elements that are useful for our UI logic
        public Text AnswerCorrect;
        /// <summary>
        /// Like AnswerCorrect, each wrong-answer Text sits on a parent object whose UIElement and
        /// RectTransform this class uses to show, hide and position the whole answer box.
        /// </summary>
        public Text AnswerWrong1;
        public Text AnswerWrong2;
        public Text AnswerWrong3;

        /// <summary>
        /// These are set back to grey on each new question, which undoes the green that a correct
        /// pick applies to the correct answer's box.
        /// </summary>
        public Image AnswerBackground1;
        public Image AnswerBackground2;
        public Image AnswerBackground3;
        public Image AnswerBackground4;

        /// <summary>
        /// Bang holds the Too High or Too Low text; its parent's UIElement is shown on a first
        /// wrong pick and hidden on each new question or when its animation finishes.
        /// </summary>
        public Text Bang;
        public UIElement PositiveCheck;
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
        /// Map each screen direction to the Text currently placed there; SetUIForCurrentQuestion
        /// writes them, AnimateAnswer reads them, and they are null until the first question is set
        /// up.
        /// </summary>
        private Text topElement;
        private Text leftElement;
        private Text rightElement;
        private Text bottomElement;

        /// <summary>
        /// One flag per wrong answer, index 0 to 2 for AnswerWrong1 to AnswerWrong3, where 1 means
        /// the Bang panel was already shown for that answer; only a correct pick resets them to
        /// zeros.
        /// </summary>
        private int[] shown = new int[3];

        #region UI Animation Method

        //Animate Up Answer
        public void AnimateAnswerUp()
        {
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
        public void AnimateAnswerDown()
        {
            AnimateAnswer(AnswerPositions.Bottom);
        }
        //Generic method for animating/checking answers
        public void AnimateAnswer(AnswerPositions Position)
        {
            //If our game has not started, leave this method
            if (isGameStarted == false)
                return;

            //Get the key gameobject from the position enum
            string value;

            // The chain ends in a plain else, so any value other than Top, Bottom or Right reads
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
            // Both stay 0 when TryParse fails, so a text that does not parse is compared as zero.
            float playerValue = 0;
            float correctValue = 0;
            string bangVal = "Error";

            //Check if it is a wrong answer
            if (value == AnswerWrong1.text)
            {
                AnswerWrong1.transform.parent.GetComponent<UIElement>().Hide(false);
                float.TryParse(value, out playerValue);
                float.TryParse(AnswerCorrect.text, out correctValue);
                // The comparison is strict: with a correct answer of 12, a pick of 15 gives Too
                // High, 9 gives Too Low, and an equal value would also give Too Low.
                bangVal = playerValue > correctValue ? "Too High" : "Too Low";
                Bang.text = bangVal;
                // The message text changes on every wrong pick, but the panel is shown only the
                // first time this wrong answer is picked since the last correct pick.
                if (shown[0] == 0)
                {
                    Bang.transform.parent.GetComponent<UIElement>().Show(false);
                }
                shown[0] = 1;
            }
            else if (value == AnswerWrong2.text)
            {
                AnswerWrong2.transform.parent.GetComponent<UIElement>().Hide(false);
                float.TryParse(value, out playerValue);
                float.TryParse(AnswerCorrect.text, out correctValue);
                bangVal = playerValue > correctValue ? "Too High" : "Too Low";
                Bang.text = bangVal;
                if (shown[1] == 0)
                {
                    Bang.transform.parent.GetComponent<UIElement>().Show(false);
                }
                shown[1] = 1;
            }
            else if (value == AnswerWrong3.text)
            {
                AnswerWrong3.transform.parent.GetComponent<UIElement>().Hide(false);
                float.TryParse(value, out playerValue);
                float.TryParse(AnswerCorrect.text, out correctValue);
                bangVal = playerValue > correctValue ? "Too High" : "Too Low";
                Bang.text = bangVal;
                if (shown[2] == 0)
                {
                    Bang.transform.parent.GetComponent<UIElement>().Show(false);
                }
                shown[2] = 1;
            }
            else
            {
                // GetComponentInChildren also searches the parent itself, so this colours the
                // first Image found on the correct answer's box or below it.
                AnswerCorrect.transform.parent.GetComponentInChildren<Image>().color = Color.green;
                PositiveCheck.Show(false); 
                // A fresh array clears all three flags, so the Bang panel can show again for any
                // wrong answer.
                shown = new int[3];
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

            string localQuestion = question.QuestionText;
            // Every '=' becomes a space and a space is added in front, so "3+4=" shows as " 3+4 ".
            localQuestion = localQuestion.Replace('=', ' ');
            localQuestion = ' ' + localQuestion;
            QuestionText.text = localQuestion;

            //Randomize wrong answers
            for (int i = 0; i < question.WrongAnswer.Length - 1; i++)
            {
                // A Fisher-Yates swap. Random.Range with int arguments excludes the max, so the max
                // is the length, and the array needs at least 3 entries for the reads below.
                // The shuffle changes the question's own array.
                float temp = question.WrongAnswer[i];
                // With three wrong answers the loop runs for i = 0 and 1: the first pass swaps
                // index 0 with any of 0 to 2, the second swaps index 1 with 1 or 2.
                int random = Random.Range(i, question.WrongAnswer.Length);
                question.WrongAnswer[i] = question.WrongAnswer[random];
                question.WrongAnswer[random] = temp;
            }

            //Update UI Elements
            AnswerCorrect.text = question.CorrectAnswer.ToString();
            AnswerWrong1.text = question.WrongAnswer[0].ToString();
            // Index 2 goes to Wrong2 and index 1 to Wrong3.
            AnswerWrong2.text = question.WrongAnswer[2].ToString();
            AnswerWrong3.text = question.WrongAnswer[1].ToString();

            //Change Colors back
            AnswerBackground1.color = new Color(133 / 255f, 133 / 255f, 133 / 255f);
            // The Color constructor takes values from 0 to 1, so the grey's 133 is scaled.
            AnswerBackground2.color = new Color(133 / 255f, 133 / 255f, 133 / 255f);
            AnswerBackground3.color = new Color(133 / 255f, 133 / 255f, 133 / 255f);
            AnswerBackground4.color = new Color(133 / 255f, 133 / 255f, 133 / 255f);

            //From Animating
            AnswerCorrect.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong1.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong2.transform.parent.GetComponent<UIElement>().Hide(true);
            AnswerWrong3.transform.parent.GetComponent<UIElement>().Hide(true);

            //Animation
            AnswerCorrect.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong1.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong2.transform.parent.GetComponent<UIElement>().Show(true);
            AnswerWrong3.transform.parent.GetComponent<UIElement>().Show(true);
            // Feedback from the previous question is cleared so the Bang and check panels start
            // hidden.
            Bang.transform.parent.GetComponent<UIElement>().Hide(false);
            PositiveCheck.Hide(false);

            //Set poistions
            if (question.Scheme.Up == true)
            {
                //Correct Answer
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.4617531f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.4617531f);
                topElement = AnswerCorrect;

                //Wrong1
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.6195002f, 0.4004691f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.6195002f, 0.4004691f);
                rightElement = AnswerWrong1;

                //Wrong2
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.3751112f, 0.4004691f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.3751112f, 0.4004691f);
                leftElement = AnswerWrong2;

                //Wrong3
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.2648395f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.2648395f);
                bottomElement = AnswerWrong3;
            }

            // Inside this block the labels follow slot order rather than field names: AnswerWrong3
            // goes right, AnswerWrong1 left and AnswerWrong2 top.
            if (question.Scheme.Down == true)
            {
                //Correct Answer
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.2648395f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.2648395f);
                bottomElement = AnswerCorrect;

                //Wrong1
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.6195002f, 0.4004691f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.6195002f, 0.4004691f);
                rightElement = AnswerWrong3;

                //Wrong2
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.3751112f, 0.4004691f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.3751112f, 0.4004691f);
                leftElement = AnswerWrong1;

                //Wrong3
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.4617531f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.4617531f);
                topElement = AnswerWrong2;
            }

            // AnswerWrong1 goes left, AnswerWrong3 bottom and AnswerWrong2 top.
            if (question.Scheme.Right == true)
            {
                //Correct Answer
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.6195002f, 0.4004691f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.6195002f, 0.4004691f);
                rightElement = AnswerCorrect;

                //Wrong1
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.3751112f, 0.4004691f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.3751112f, 0.4004691f);
                leftElement = AnswerWrong1;

                //Wrong2
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.2648395f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.2648395f);
                bottomElement = AnswerWrong3;

                //Wrong3
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.4617531f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.4617531f);
                topElement = AnswerWrong2;
            }


            // AnswerWrong1 goes top, AnswerWrong3 bottom and AnswerWrong2 right.
            if (question.Scheme.Left == true)
            {
                //Correct Answer
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.3751112f, 0.4004691f);
                AnswerCorrect.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.3751112f, 0.4004691f);
                leftElement = AnswerCorrect;

                //Wrong1
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.4617531f);
                AnswerWrong1.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.4617531f);
                topElement = AnswerWrong1;

                //Wrong2
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.4958333f, 0.2648395f);
                AnswerWrong3.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.4958333f, 0.2648395f);
                bottomElement = AnswerWrong3;

                //Wrong3
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0.6195002f, 0.4004691f);
                AnswerWrong2.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(0.6195002f, 0.4004691f);
                rightElement = AnswerWrong2;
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
            // Clearing the flag first makes later picks, setup calls and repeat calls return
            // early; the panels are then found by name in the MathMVP category.
            Debug.Log("UI OnGameEnd..");
            isGameStarted = false;
            UIManager.HideUiElement("4Up-GameScreen", "MathMVP");
            UIManager.HideUiElement("4Up-Opt1", "MathMVP");
            UIManager.HideUiElement("4Up-Opt2", "MathMVP");
            UIManager.HideUiElement("4Up-Opt3", "MathMVP");
            UIManager.HideUiElement("4Up-Opt4", "MathMVP");
            UIManager.ShowUiElement("MainMenu-Panel", "MathMVP");
            UIManager.ShowUiElement("Results", "MathMVP");
        }


        public void NotifyUIGameStarted()
        {
            // Only sets the flag; a question appears once SetUIForCurrentQuestion is called after
            // this.
            isGameStarted = true;
        }

        public void OnBangAnimationFinished()
        {
            // Hides the message only; the per-answer flags stay set, so the same wrong answer will
            // not show it again until a correct pick.
            Bang.transform.parent.GetComponent<UIElement>().Hide(false);
        }

        public void OnOkAnimationFinished()
        {
            // PositiveCheck is also hidden whenever the next question is set up.
            PositiveCheck.Hide(false);
        }
        #endregion

    }
}

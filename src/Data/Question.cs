/*
 * Describes questions loaded from a JSON file named questions in the streaming assets folder and
 * keeps track of which question is current. SetQuestion is the only setter of the current
 * question: it attaches the answer layout and raises the updated event, or raises the run-out
 * event when given null. The game modes call LoadFromJson before their first SetQuestion and read
 * the question back through GetQuestion.
 */
using MathMVP.Auxiliary;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace MathMVP.Data
{
    [Serializable]
    public class Question
    {
        public int Difficulty;
        public string QuestionText;
        public float CorrectAnswer;
        public float[] WrongAnswer;

        //This wont be serialized
        [System.NonSerialized]
        public AnswerScheme Scheme;

        public Question()
        {
            Scheme = new AnswerScheme();
        }

        /// <summary>
        /// Which direction holds the correct answer; BasicMode sets at most one of these flags
        /// true.
        /// </summary>
        public class AnswerScheme
        {
            public bool Up;
            public bool Down;
            public bool Right;
            public bool Left;
        }
    }

    public class QuestionDatabase : ScriptableObject
    {
        public List<Question> LoadedQuestions;
        [System.NonSerialized]
        private Question currentQuestion;

        public GameEvent OnCurrentQuestionUpdated;
        public GameEvent OnRunOutOfQuestions;

        public void OnEnable()
        {
            // The list is emptied before reading, so a file that fails to load leaves an empty
            // list rather than old questions.
            LoadedQuestions = new List<Question>();
            LoadFromJson();
        }

        public void SaveValues()
        {
            string Json = JsonUtility.ToJson(this);
            File.WriteAllText(Application.streamingAssetsPath + "/questions", Json);
        }

        public void LoadFromJson()
        {
            string Json = File.ReadAllText(Application.streamingAssetsPath + "/questions");
            
            try
            {
                var tmpEvent = OnCurrentQuestionUpdated;
                var tmpEvent2 = OnRunOutOfQuestions;
                JsonUtility.FromJsonOverwrite(Json, this);

                OnCurrentQuestionUpdated = tmpEvent;
                OnRunOutOfQuestions = tmpEvent2;
            }
            catch (Exception)
            {
            }
        }

        public void SetQuestion(Question newQuestion, Question.AnswerScheme scheme)
        {
            if (newQuestion == null)
            {
                // The previous question stays current, so GetQuestion keeps returning it after the
                // run-out event.
                OnRunOutOfQuestions.Raise();
                Debug.Log("No more questions.. finishing game..");
            }
            else
            {
                currentQuestion = newQuestion;
                // The scheme is set on the shared Question object in LoadedQuestions, so reaching
                // the same question again replaces its layout.
                currentQuestion.Scheme = scheme;
                OnCurrentQuestionUpdated.Raise();
            }
        }

        public Question GetQuestion()
        {
            return currentQuestion;
        }
    }
}

/*
 * Holds game tuning, meaning the difficulty steps, the solve-time target and the starting level,
 * as an asset whose serialized fields are loaded from and saved to a JSON file named settings in
 * the streaming assets folder. OnEnable reads that file over the asset's values. The NonSerialized
 * fields keep runtime state that the file never holds.
 */
using System.IO;
using UnityEngine;

namespace MathMVP.Data
{
    [CreateAssetMenu(fileName = "Settings", menuName = "MathMVP/Settings", order = 0)]
    public class AppSettings : ScriptableObject, ISerializationCallbackReceiver
    {
        [System.NonSerialized]
        public int CurrentScore_RuntimeValue;

        public int GameLenght;

        public int DificultyLevel1 = 97;
        public int DificultyLevel2 = -32;
        public int DificultyLevel3 = 13;
        public int DificultyLevel4 = -41;
        public int DificultyLevel5 = -3;
        public int DificultyLevel6 = -62;
        public int DificultyLevel7 = -25;
        public int DificultyLevel8 = -67;

        /// <summary>
        /// The time it take be consider "right"
        /// </summary>
        public float OptimumSolveTime;
        /// <summary>
        /// Half-width of the timing bands around OptimumSolveTime that BasicMode uses to pick which
        /// difficulty step to add.
        /// </summary>
        public float OSTMargin = .5f;

        public int StartingDificultyLevel = 1;

        [System.NonSerialized]
        public Question CurrentQuestion;
        [System.NonSerialized]
        public Question.AnswerScheme CurrentAnswerScheme;

        [System.NonSerialized]
        public string Log = string.Empty;

        public void OnEnable()
        {
            LoadFromJson();
        }

        public void OnAfterDeserialize()
        {
            // Fresh objects after each deserialization, so these runtime fields hold objects
            // rather than null once Unity has loaded the asset.
            CurrentQuestion = new Question();
            CurrentAnswerScheme = new Question.AnswerScheme();
        }
        public void OnBeforeSerialize() { }

        public void SaveValues()
        {
            string Json = JsonUtility.ToJson(this);
            File.WriteAllText(Application.streamingAssetsPath + "/settings", Json);
        }

        public void LoadFromJson()
        {
            string Json= File.ReadAllText(Application.streamingAssetsPath + "/settings");

            try
            {
                JsonUtility.FromJsonOverwrite(Json, this);
            }
            catch(System.Exception)
            {
            }
        }
    }
}

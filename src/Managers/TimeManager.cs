/*
 * Counts elapsed frame time while isCounting is set and raises OnTimesUp once the count reaches
 * the game length taken from Settings. ResetTimer restarts counting, and StopTimer pauses it.
 * Raise repeats on every frame past the limit until StopTimer is called.
 */
using UnityEngine;
using MathMVP.Data;
using MathMVP.Auxiliary;

namespace MathMVP.Managers
{
    /// <summary>
    /// Manages the time in gamse.
    /// </summary>
    public class TimeManager : MonoBehaviour
    {
        #region variables
        /// <summary>
        /// Time Counter
        /// </summary>
        private float timeCounter = 0f;
        /// <summary>
        /// Maximum time for the game run.
        /// </summary>
        private float Totaltime = 0f;
        public AppSettings Settings;
        public GameEvent OnTimesUp;
        public bool isCounting = false;
        #endregion

        #region MonoBehaviour
        private void Start()
        {
            ResetTimer();
        }

        private void Update()
        {
            if (!isCounting)
                return;

            timeCounter += Time.deltaTime;
            if (timeCounter >= Totaltime)
            {
                OnTimesUp.Raise();
            }
        }
        #endregion

        #region Public Facade
        public void ResetTimer()
        {
            timeCounter = 0;
            // GameLenght is read only here, so a changed setting takes effect at the next
            // ResetTimer call.
            Totaltime = Settings.GameLenght;
            isCounting = true;
        }

        public void StopTimer()
        {
            isCounting = false;
        }
        #endregion
    }
}

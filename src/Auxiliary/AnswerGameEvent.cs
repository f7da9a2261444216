/*
 * Broadcasts an answer result, whether it was correct and a position number, from one shared asset
 * to every component listening to it. A listener component adds itself to the asset's list when
 * enabled and removes itself when disabled. Each raise calls every listener's UnityEvent response
 * with the same two values. In the game modes shown, the position is 1 for up, 2 for left, 3 for
 * right and 4 for down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MathMVP.Auxiliary
{
    [CreateAssetMenu(fileName = "AnswerGameEvent", menuName = "MathMVP/Auxiliary/AnswerGameEvent", order = 0)]
    public class AnswerGameEvent : ScriptableObject
    {
        /// <summary>
        /// The list of listeners that this event will notify if it is raised.
        /// </summary>
        private readonly List<AnswerGameEventListener> eventListeners =
            new List<AnswerGameEventListener>();

        public void Raise(bool isCorrect, int Pos)
        {
            // Walking the list from the end means a listener that unregisters itself inside its
            // response only shifts entries already called, so no remaining listener is skipped.
            for (int i = eventListeners.Count - 1; i >= 0; i--)
            {
                eventListeners[i].OnEventRaised(isCorrect, Pos);
            }
        }

        public void RegisterListener(AnswerGameEventListener listener)
        {
            // The check keeps a listener from being called twice per raise when both OnEnable and
            // Register add it.
            if (!eventListeners.Contains(listener))
            {
                eventListeners.Add(listener);
            }
        }

        public void UnregisterListener(AnswerGameEventListener listener)
        {
            if (eventListeners.Contains(listener))
            {
                eventListeners.Remove(listener);
            }
        }
    }

    public class AnswerGameEventListener : MonoBehaviour
    {
        [Tooltip("Event to register with.")]
        public AnswerGameEvent Event;

        [Tooltip("Response to invoke when Event is raised.")]
        public UnityEvent<bool, int> Response;

        private void OnEnable()
        {
            if (Event != null)
            {
                Event.RegisterListener(this);
            }
            else
            {
                Debug.LogWarning("Friendly warning that this event from:" + gameObject.name + ", is not being register through startup. This may be an expected behaviour as it could be initialized through code.");
            }
        }

        private void OnDisable()
        {
            if (Event != null)
            {
                Event.UnregisterListener(this);
            }
        }

        public void OnEventRaised(bool isCorrect, int Pos)
        {
            Response.Invoke(isCorrect, Pos);
        }

        /// <summary>
        /// Used when Event is set from code after enabling; Event must be assigned first, or this
        /// call throws a NullReferenceException.
        /// </summary>
        public void Register()
        {
            Event.RegisterListener(this);
        }
    }
}

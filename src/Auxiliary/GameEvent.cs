/*
 * Broadcasts a parameterless event from one shared asset to every component listening to it. Each
 * listener component adds itself to the asset's list when enabled, removes itself when disabled,
 * and forwards each raise to its UnityEvent response.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MathMVP.Auxiliary
{
    [CreateAssetMenu(fileName = "GameEvent", menuName = "MathMVP/Auxiliary/GameEvent", order = 1)]
    public class GameEvent : ScriptableObject
    {
        /// <summary>
        /// The list of listeners that this event will notify if it is raised.
        /// </summary>
        private readonly List<GameEventListener> eventListeners =
            new List<GameEventListener>();

        public void Raise()
        {
            // Going from the last index down lets a listener unregister itself during its response
            // without the loop skipping the listeners still to be called.
            for (int i = eventListeners.Count - 1; i >= 0; i--)
            {
                eventListeners[i].OnEventRaised();
            }
        }

        public void RegisterListener(GameEventListener listener)
        {
            // Duplicate registrations are ignored, so calling Register on an already enabled
            // listener does not make it respond twice.
            if (!eventListeners.Contains(listener))
            {
                eventListeners.Add(listener);
            }
        }

        public void UnregisterListener(GameEventListener listener)
        {
            if (eventListeners.Contains(listener))
            {
                eventListeners.Remove(listener);
            }
        }
    }

    public class GameEventListener : MonoBehaviour
    {
        [Tooltip("Event to register with.")]
        public GameEvent Event;

        [Tooltip("Response to invoke when Event is raised.")]
        public UnityEvent Response;

        private void OnEnable()
        {
            if (Event != null)
            {
                Event.RegisterListener(this);
            }
            else
            {
                Debug.LogWarning("Friendly warning that this event from:" +  gameObject.name + ", is not being register through startup. This may be an expected behaviour as it could be initialized through code.");
            }
        }

        private void OnDisable()
        {
            if (Event != null)
            {
                Event.UnregisterListener(this);
            }
        }

        public void OnEventRaised()
        {
            Response.Invoke();
        }

        /// <summary>
        /// Registers with an Event assigned from code after OnEnable ran; with Event still null
        /// this call throws a NullReferenceException.
        /// </summary>
        public void Register()
        {
            Event.RegisterListener(this);
        }
    }
}

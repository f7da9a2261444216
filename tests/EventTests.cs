/*
 * Checks that GameEvent and AnswerGameEvent call each active listener once per raise. It also
 * checks that a listener deactivated during a raise is left out of later raises without the event
 * skipping the others. Each test builds three listeners through Listener, then raises the event
 * twice and compares the recorded calls.
 */
using System.Collections.Generic;
using System.Linq;
using MathMVP.Auxiliary;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace MathMVP.Tests
{
    /// <summary>
    /// Listeners register while their object is active, once each, and one that unregisters
    /// itself during a raise does not make the event skip another.
    /// </summary>
    public class EventTests
    {
        private static T Listener<T>(System.Action<T> setUp) where T : Component
        {
            // The holder starts inactive so setUp can assign Event and Response before activation,
            // which is when these tests expect the listener to join the event.
            var holder = new GameObject("Listener");
            holder.SetActive(false);
            var listener = holder.AddComponent<T>();
            setUp(listener);
            holder.SetActive(true);
            return listener;
        }

        [Fact]
        public void GameEventNotifiesEachActiveListenerOnce()
        {
            var gameEvent = ScriptableObject.CreateInstance<GameEvent>();
            var calls = new List<int>();
            var listeners = new GameEventListener[3];
            for (int i = 0; i < 3; i++)
            {
                // index copies i so each closure records its own listener number instead of the
                // value 3 that i ends with.
                int index = i;
                listeners[i] = Listener<GameEventListener>(l =>
                {
                    l.Event = gameEvent;
                    l.Response = new UnityEvent();
                    l.Response.AddListener(() => calls.Add(index));
                });
            }
            // Listener 1 deactivates its own object from inside its response, which is the
            // mid-raise unregistering case.
            listeners[1].Response.AddListener(() => listeners[1].gameObject.SetActive(false));
            // An extra Register on an already active listener; the first raise still shows
            // listener 0 called only once.
            listeners[0].Register();

            gameEvent.Raise();
            // Sorted because only who was called is asserted, not in what order.
            Assert.Equal(new[] { 0, 1, 2 }, calls.OrderBy(c => c));
            calls.Clear();
            gameEvent.Raise();
            // Listener 1 is gone while listener 2, after it, is still reached.
            Assert.Equal(new[] { 0, 2 }, calls.OrderBy(c => c));
        }

        [Fact]
        public void AnswerGameEventPassesTheAnswerToEachActiveListenerOnce()
        {
            var answerEvent = ScriptableObject.CreateInstance<AnswerGameEvent>();
            var calls = new List<(int, bool, int)>();
            var listeners = new AnswerGameEventListener[3];
            for (int i = 0; i < 3; i++)
            {
                int index = i;
                listeners[i] = Listener<AnswerGameEventListener>(l =>
                {
                    l.Event = answerEvent;
                    l.Response = new UnityEvent<bool, int>();
                    l.Response.AddListener((right, position) => calls.Add((index, right, position)));
                });
            }
            listeners[1].Response.AddListener((_, _) => listeners[1].gameObject.SetActive(false));
            listeners[0].Register();

            // Each listener gets both arguments unchanged, so the tuples show index, true and 3.
            answerEvent.Raise(true, 3);
            Assert.Equal(new[] { (0, true, 3), (1, true, 3), (2, true, 3) }, calls.OrderBy(c => c.Item1));
            calls.Clear();
            answerEvent.Raise(false, 4);
            Assert.Equal(new[] { (0, false, 4), (2, false, 4) }, calls.OrderBy(c => c.Item1));
        }
    }
}

// Stand-in for Unity's events (UnityEngine.Events): where a scene lists an event's listeners,
// the host adds them in code; they are invoked in the order they were added.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    public class UnityEvent<T0, T1>
    {
        private UnityAction<T0, T1> calls;

        public void AddListener(UnityAction<T0, T1> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            calls?.Invoke(arg0, arg1);
        }
    }
}

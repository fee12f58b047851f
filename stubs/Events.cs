// Stand-in for Unity's UnityEngine.Events and UnityEngine.UI: events that call their listeners, and
// Text and Image components that keep their values and draw nothing.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void RemoveListener(UnityAction call)
        {
            calls -= call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call)
        {
            calls += call;
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            calls -= call;
        }

        public void Invoke(T0 arg0)
        {
            calls?.Invoke(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private UnityAction<T0, T1> calls;

        public void AddListener(UnityAction<T0, T1> call)
        {
            calls += call;
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            calls -= call;
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            calls?.Invoke(arg0, arg1);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1f;
    }
}

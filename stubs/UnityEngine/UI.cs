// Stand-in for Unity's UI package (UnityEngine.UI) and UnityEngine.Events: the components keep
// their state only, nothing is drawn; a Button's onClick calls its listeners when invoked. UI
// components live on objects made with a RectTransform. An event with an argument hands it to its
// listeners.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>The listeners of an event, called in the order they were added.</summary>
    public abstract class UnityEventBase<TCall>
    {
        private readonly List<TCall> listeners = new List<TCall>();

        public void AddListener(TCall call)
        {
            listeners.Add(call);
        }

        protected void CallEach(Action<TCall> invoke)
        {
            foreach (TCall call in listeners.ToArray())
            {
                invoke(call);
            }
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            CallEach(call => call());
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            CallEach(call => call(arg0));
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

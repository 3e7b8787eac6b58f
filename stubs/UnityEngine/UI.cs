// Stand-in for Unity's UI (UnityEngine.UI: Image, Text, InputField) and UnityEngine.Events.
// Nothing is drawn: the start reads the texts, colours and sprites and shows them on the console.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    // Takes typed characters while it is enabled and focused; Enter ends the edit and calls onEndEdit.
    public class InputField : MonoBehaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        public bool isFocused { get; private set; }

        public void Select()
        {
        }

        public void ActivateInputField()
        {
            isFocused = isActiveAndEnabled;
        }

        void LateUpdate()
        {
            foreach (char c in isFocused ? Input.inputString : "")
            {
                if (c == '\n' || c == '\r')
                {
                    isFocused = false;
                    onEndEdit.Invoke(text);
                    return;
                }
                text = c == '\b' ? text.Substring(0, System.Math.Max(0, text.Length - 1)) : text + c;
            }
        }
    }
}

// Stand-in for Unity UI (UnityEngine.UI) and its events (UnityEngine.Events): the values the game sets,
// and the listeners the scene wires to buttons, sliders and toggles.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T value) { foreach (Action<T> a in listeners.ToArray()) a(value); }
    }

    public class UnityEvent<T0, T1>
    {
        readonly List<Action<T0, T1>> listeners = new List<Action<T0, T1>>();
        public void AddListener(Action<T0, T1> call) => listeners.Add(call);
        public void Invoke(T0 a, T1 b) { foreach (Action<T0, T1> l in listeners.ToArray()) l(a, b); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    // Its listeners hear every change of value, also one set from code.
    public class Slider : Behaviour
    {
        float _value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get => _value;
            set
            {
                if (value == _value) return;
                // Stored as given, unclamped, while Unity's Slider keeps its value between
                // minValue and maxValue, 0 and 1 by default.
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Behaviour
    {
        bool _isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (value == _isOn) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

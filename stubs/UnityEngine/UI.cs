// Stand-in for Unity's UI, event and event-system packages, and TextMeshPro's text and dropdown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        List<Action> _listeners = new List<Action>();
        public void AddListener(Action call) => _listeners.Add(call);
        public void Invoke()
        {
            foreach (Action call in _listeners.ToArray()) call();
        }
        internal UnityEvent copy() => new UnityEvent { _listeners = new List<Action>(_listeners) };
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();

        internal override Component copy()
        {
            Button b = (Button)base.copy();
            // Clones keep listeners added with AddListener here, unlike Unity, where Instantiate
            // copies only serialized persistent listeners.
            b.onClick = onClick.copy();
            return b;
        }
    }

    public class Slider : Behaviour
    {
        public float value, minValue, maxValue = 1;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The pointer is over the UI only while the host delivers a click on a button.</summary>
    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        public static bool pointerOverUI;

        void OnEnable() => current = this;
        /// <summary>
        /// Ignores pointerId and answers from a static flag, unlike Unity, which raycasts the
        /// pointer's position against the UI.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => pointerOverUI;
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public TMP_FontAsset font;
        public int maxVisibleCharacters = 99999;
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
        public List<OptionData> options = new List<OptionData>();
        public void ClearOptions() => options.Clear();
        public void AddOptions(List<OptionData> options) => this.options.AddRange(options);

        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
    }
}

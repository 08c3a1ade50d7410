// Stand-in for UnityEngine.UI.Dropdown: the options, the chosen index (a change invokes
// onValueChanged) and the caption Text that shows the chosen option.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        int _value;

        public Text captionText { get; set; }

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || options.Count == 0) return;
                _value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        /// <summary>
        /// Sets only the caption text; Unity's RefreshShownValue also updates the caption image.
        /// </summary>
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(_value, 0, options.Count - 1)].text : "";
        }
    }
}

// Stand-in for UnityEngine.UI.Slider: the value, held in the default range 0..1 as the engine does.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        float _value;

        public virtual float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp01(value); }
        }
    }
}

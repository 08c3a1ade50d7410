// Stand-in for UnityEngine.UI.Text: the string shown (null is kept as empty, as the engine does).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }
}

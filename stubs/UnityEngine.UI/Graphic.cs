// Stand-in for UnityEngine.UI.Graphic and VertexHelper: the color and raycastTarget kept as state,
// and the mesh hook a script overrides (there is no mesh: nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public virtual bool raycastTarget { get; set; } = true;

        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public class VertexHelper
    {
        public void Clear() { }
    }
}

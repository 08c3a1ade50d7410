// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with the
// Awake and Start that the scripts' ScrollRect subclasses override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void Start() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

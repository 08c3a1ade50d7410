// Stand-in for UnityEngine.CanvasGroup: alpha (kept as state; there is no renderer), interactable
// (a Selectable under a group with it off takes no clicks) and blocksRaycasts (no touch reaches
// the objects under a group with it off).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}

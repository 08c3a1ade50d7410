// Stand-in for the EventSystem's touch input module, for the host: a tap (after the Starts still
// pending, as in a frame) sends pointer down then click, each to the nearest object, from the one
// hit up through its parents, that handles it (Buttons and Toggles among them); a Dropdown choice
// sets the value. The touches are UI raycasts: an object whose Graphic has raycastTarget off takes
// none, and a CanvasGroup above the object with blocksRaycasts off lets none through.
namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        public static void Tap(GameObject go)
        {
            if (!go.activeInHierarchy || !ReceivesTouches(go)) return;
            Engine.StartPending();
            var data = new PointerEventData();
            ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick((PointerEventData)d));
        }

        /// <summary>Picks option index of the object's Dropdown, as a touch on the open list does.</summary>
        public static void Choose(GameObject go, int index)
        {
            var dropdown = go.GetComponent<UI.Dropdown>();
            if (dropdown == null || !dropdown.IsActive() || !dropdown.IsInteractable() || !ReceivesTouches(go)) return;
            Engine.StartPending();
            dropdown.value = index;
        }

        static bool ReceivesTouches(GameObject go)
        {
            var graphic = go.GetComponent<UI.Graphic>();
            if (graphic != null && !graphic.raycastTarget) return false;
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts) return false;
            return true;
        }
    }
}

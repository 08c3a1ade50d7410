// Stand-in for the EventSystem's touch input module, for the host: a tap (after the Starts still
// pending, as in a frame) sends pointer down then click to the object's handlers (its Button and
// Toggle among them); a Dropdown choice sets the value. A CanvasGroup above the object with
// blocksRaycasts off lets no touch through, nor does a disabled Collider2D on the object (the
// physics raycaster finds only enabled colliders).
namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        public static void Tap(GameObject go)
        {
            if (!go.activeInHierarchy || !ReceivesTouches(go)) return;
            Engine.StartPending();
            var data = new PointerEventData();
            ExecuteEvents.Execute<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            ExecuteEvents.Execute<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick((PointerEventData)d));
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
            var hit = go.GetComponent<Collider2D>();
            if (hit != null && !hit.enabled) return false;
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts) return false;
            return true;
        }
    }
}

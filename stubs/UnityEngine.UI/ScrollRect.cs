// Stand-in for UnityEngine.UI.ScrollRect: the content, the scroll directions, and the normalized
// positions, read from and written to content.anchoredPosition against the sizes of the content
// and of the ScrollRect's own RectTransform (the view). anchoredPosition (0, 0) puts the content's
// top-left corner on the view's; x = 0 is the left end, y = 1 the top, y = 0 the bottom:
//   x = -anchoredPosition.x / (content width - view width)
//   y = 1 - anchoredPosition.y / (content height - view height)
// Along a direction where the content fits in the view, the position reads 0 and setting it does
// not move the content. There is no drag input or inertia; the drag handlers are hooks for the
// scripts' subclasses. A GridLayoutGroup on the content sizes it first (see GridLayoutGroup).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler
    {
        public RectTransform content { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden = HiddenLength(0);
                return hidden > 0 ? -content.anchoredPosition.x / hidden : 0;
            }
            set
            {
                float hidden = HiddenLength(0);
                if (hidden > 0) content.anchoredPosition = new Vector2(-value * hidden, content.anchoredPosition.y);
            }
        }

        public float verticalNormalizedPosition
        {
            get
            {
                float hidden = HiddenLength(1);
                return hidden > 0 ? 1 - content.anchoredPosition.y / hidden : 0;
            }
            set
            {
                float hidden = HiddenLength(1);
                if (hidden > 0) content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1 - value) * hidden);
            }
        }

        /// <summary>How much of the content lies outside the view along x (0) or y (1).</summary>
        float HiddenLength(int axis)
        {
            var grid = content.GetComponent<GridLayoutGroup>();
            if (grid != null && grid.enabled) grid.Fit();
            var view = ((RectTransform)transform).sizeDelta;
            return axis == 0 ? content.sizeDelta.x - view.x : content.sizeDelta.y - view.y;
        }

        /// <summary>Stops the inertia; there is none here, so there is nothing to stop.</summary>
        public void StopMovement() { }

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}

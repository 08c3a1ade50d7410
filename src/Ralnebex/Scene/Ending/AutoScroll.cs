/*
 * Moves the ScrollRect's content upward by scrollSpeed local units every frame until the vertical
 * normalized position reaches the bottom, then stops.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ralnebex.Scene.Ending
{
    [RequireComponent(typeof(ScrollRect))]
    public class AutoScroll : MonoBehaviour
    {
        [SerializeField] private float scrollSpeed;

        private ScrollRect scrollRect;
        private RectTransform rectTransform;

        /// <summary>
        /// Both tests are used so that scrolling stops on an overshoot below zero as well as on a
        /// value within float error of zero.
        /// </summary>
        private bool isBottomReached => scrollRect.verticalNormalizedPosition <= 0
                                        || Mathf.Approximately(scrollRect.verticalNormalizedPosition, 0);

        private void Start()
        {
            scrollRect = GetComponent<ScrollRect>();
            // The content transform is cached once; Start runs before the first Update.
            rectTransform = scrollRect.content.GetComponent<RectTransform>();
        }

        private void Update()
        {
            if (!isBottomReached)
            {
                ScrollContent();
            }
        }

        private void ScrollContent()
        {
            var pos = rectTransform.localPosition;
            pos.y += scrollSpeed;
            rectTransform.localPosition = pos;
        }
    }
}

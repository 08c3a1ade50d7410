/*
 * Slides a title bar sideways with iTween and keeps its CanvasGroup non-interactive except when
 * the bar is fully shown. Awake puts the bar at the hidden x. SlideIn tweens it to the shown x and
 * enables interaction when the tween ends. SlideOut disables interaction first, tweens back, then
 * raises OnSlideOut. Each slide stops any running tween on the object first, so the two never
 * overlap.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ralnebex
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasGroup))]
	public class TitlebarSlider : MonoBehaviour
	{
		private const float SLIDE_ANIMATION_TIME = 0.2f;

		[SerializeField]
		private RectTransform positionYardstick = null;

		public UnityEvent OnSlideOut;

		private RectTransform _target;
		private CanvasGroup _group;

		private float HidePos
		{
			get {
				// When hidden, the bar's centre is half its width left of -320; when shown, half
				// its width right. With width 200 it moves between -420 and -220.
				return -320 - this._target.sizeDelta.x / 2;
			}
		}

		private float ShowPos
		{
			get {
				return -320 + this._target.sizeDelta.x / 2;
			}
		}

		void Awake ()
		{
			this._target = GetComponent<RectTransform>();
			this._group = GetComponent<CanvasGroup>();
			this._group.interactable = false;

			Vector3 hidePos = this.gameObject.transform.localPosition;
			hidePos.x = HidePos;
			this.gameObject.transform.localPosition = hidePos;
		}

		public void SlideIn ()
		{
			iTween.Stop(this.gameObject);
			// iTween calls the onupdate and oncomplete targets by method name. Renaming
			// UpdateXPosition, EnableInteractable or InvokeSlideOutCallbacks breaks the slide.
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"time", SLIDE_ANIMATION_TIME,
				"from", HidePos,
				"to", ShowPos,
				"onupdate", "UpdateXPosition",
				"easetype", iTween.EaseType.linear,
				"oncomplete", "EnableInteractable"
			));
		}

		public void SlideOut ()
		{
			// Interaction is dropped before the tween starts, so taps are ignored for the whole
			// exit.
			this._group.interactable = false;

			iTween.Stop(this.gameObject);
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"time", SLIDE_ANIMATION_TIME,
				"from", ShowPos,
				"to", HidePos,
				"onupdate", "UpdateXPosition",
				"easetype", iTween.EaseType.linear,
				"oncomplete", "InvokeSlideOutCallbacks"
			));
		}

		private void UpdateXPosition(float pos)
		{
			Vector3 position = this._target.localPosition;
			position.x = pos;
			this._target.localPosition = position;
		}

		private void InvokeSlideOutCallbacks()
		{
			OnSlideOut.Invoke();
		}

		private void EnableInteractable()
		{
			this._group.interactable = true;
		}
	}
}

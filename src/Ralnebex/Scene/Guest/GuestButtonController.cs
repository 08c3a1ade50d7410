/*
 * Controls one guest button in the guest grid. Awake caches its Button, and
 * GuestContainerController sets the picture, gauge, badges and click action for unlocked guests
 * only.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Ralnebex.Scene.Guest
{
    [RequireComponent(typeof(Button))]
    public class GuestButtonController : MonoBehaviour
    {
        [SerializeField] private Image guestImage;
        [SerializeField] private GameObject newBadge;
        [SerializeField] private GameObject completeBadge;
        [SerializeField] private Image levelGauge;

        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        public void SetInteractable(bool b)
        {
            _button.interactable = b;
        }

        /// <summary>
        /// The picture object is activated here, so a button whose setter is never called keeps it
        /// the way the prefab had it.
        /// </summary>
        public void SetGuestImage(Sprite s)
        {
            guestImage.gameObject.SetActive(true);
            guestImage.sprite = s;
            guestImage.SetNativeSize();
        }

        public void SetNewBadgeActive(bool b)
        {
            newBadge.SetActive(b);
        }

        public void SetCompleteActive(bool b)
        {
            completeBadge.SetActive(b);
        }

        public void SetGaugeImage(Sprite s)
        {
            // Like SetGuestImage, this activates the gauge before assigning its sprite and native
            // size.
            levelGauge.gameObject.SetActive(true);
            levelGauge.sprite = s;
            levelGauge.SetNativeSize();
        }

        /// <summary>
        /// Listeners accumulate; each call adds one more to the button's onClick.
        /// </summary>
        public void AddOnClickListener(UnityAction act)
        {
            _button.onClick.AddListener(act);
        }
    }
}

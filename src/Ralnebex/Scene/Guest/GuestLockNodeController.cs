/*
 * Controls one locked guchi cell. GuchiListController sets its title and background sprite and
 * makes it interactable, but attaches no click handler to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Ralnebex.Scene.Guest
{
    [RequireComponent(typeof(Button))]
    public class GuestLockNodeController : MonoBehaviour
    {
        [SerializeField] private Text title;
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        public void SetInteractable(bool b)
        {
            _button.interactable = b;
        }

        public void SetBackground(Sprite s)
        {
            // The background is the Image on this same object, resized to the sprite's native
            // size.
            Image bg = gameObject.GetComponent<Image>();
            bg.sprite = s;
            bg.SetNativeSize();
        }

        public void SetTitle(string str)
        {
            title.text = str;
        }

        public void AddOnClickListener(UnityAction cb)
        {
            _button.onClick.AddListener(cb);
        }
    }
}

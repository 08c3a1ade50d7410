/*
 * Controls one unlocked guchi cell. Awake caches the cell's Button, and GuchiListController then
 * fills in the background, catch count, title and new badge and attaches the click handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Ralnebex.Scene.Guest
{
    [RequireComponent(typeof(Button))]
    public class GuchiNodeController : MonoBehaviour
    {
        [SerializeField] private GameObject counter;
        [SerializeField] private DigitsContainerController countDigitsContainer;
        [SerializeField] private Image cellImage;
        [SerializeField] private Text title;
        [SerializeField] private GameObject newBadge;

        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        /// <summary>
        /// Whatever b is, the counter and the cell image are also made visible.
        /// </summary>
        public void SetInteractable(bool b)
        {
            _button.interactable = b;
            counter.SetActive(true);
            cellImage.gameObject.SetActive(true);
        }

        public void SetCellBackground(Sprite s)
        {
            cellImage.sprite = s;
            // The cell is resized to the sprite's own size, so cells can differ in size by balloon
            // type.
            cellImage.SetNativeSize();
        }

        public void SetCountNumber(int count)
        {
            countDigitsContainer.SetNumber(count);
        }

        public void SetTitle(string str)
        {
            title.text = str;
        }

        public void SetNewBadgeActive(bool b)
        {
            newBadge.SetActive(b);
        }

        /// <summary>
        /// Listeners accumulate; each call adds one more without removing earlier ones.
        /// </summary>
        public void AddOnClickListener(UnityAction cb)
        {
            _button.onClick.AddListener(cb);
        }
    }
}

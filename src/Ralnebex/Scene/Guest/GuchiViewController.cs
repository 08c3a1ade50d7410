/*
 * Shows one guchi's character tilt, title and detail. GuchiListController fills it and activates
 * it, and Close hides it again.
 */
using Ralnebex.Json.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Ralnebex.Scene.Guest
{
    // NOT A SINGLETON
    public class GuchiViewController : MonoBehaviour
    {
        [SerializeField] private Image charaTilt;
        [SerializeField] private Text title;
        [SerializeField] private Text detail;

        public void SetCharacterTilt(Sprite s)
        {
            charaTilt.sprite = s;
            charaTilt.SetNativeSize();
        }

        public void SetTitle(string s)
        {
            title.text = s;
        }

        public void SetDetail(string s)
        {
            detail.text = s;
        }

        /// <summary>
        /// Clears the tilt sprite on close, so the view holds no sprite until SetCharacterTilt is
        /// called again.
        /// </summary>
        public void Close()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);
            charaTilt.sprite = null;
            gameObject.SetActive(false);
        }
    }
}

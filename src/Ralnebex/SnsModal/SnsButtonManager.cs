using Ralnebex.Json;
using Ralnebex.SnsModal.SnsSenderImpl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ralnebex.SnsModal
{
    [RequireComponent(typeof(ScreenshotManager))]
    public class SnsButtonManager : MonoBehaviour, IScreenshotHandler
    {
        [SerializeField]
        Button _shareButton;

        ISnsSender _sender;

        void Start()
        {
            InitializeSender();
            ShowButtons();
        }

        void InitializeSender()
        {
            JsonManager json = JsonManager.Instance;

#if UNITY_ANDROID
            _sender = new Android();
            _sender.Url = json.Ids["STORE_URL_ANDROID"];
#elif UNITY_IOS
            _sender = new iOS();
            _sender.Url = json.Ids["STORE_URL_iOS"];
#else
            _sender = new Dummy();
            _sender.Url = json.Ids["STORE_URL_iOS"];
#endif
            _sender.Message = json.System["SNS_MESSAGE"];
        }

        void ShowButtons()
        {
            _shareButton.gameObject.SetActive(true);
        }

        void SetButtonInteractable(bool interactable, Button button)
        {
            if (button.gameObject.activeSelf)
            {
                button.interactable = interactable;
            }
        }

        void SetButtonsInteractable(bool interactable)
        {
            SetButtonInteractable(interactable, _shareButton);
        }

        public void OnClickShareButton()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);

            SetButtonsInteractable(false);
            _sender.PostSNS();
            SetButtonsInteractable(true);
        }

        public void OnScreenshotTaken(Texture2D screenshot)
        {

        }

        public void OnScreenshotSaved(string screenshotPath)
        {
            _sender.ImagePath = screenshotPath;
            SetButtonsInteractable(true);
        }
    }
}

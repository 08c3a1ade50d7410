/*
 * Drives the guest scene's back navigation. Start slides the title bar in. On each frame, a back
 * key press closes the guchi view if it is open, otherwise the detail view, otherwise it leaves
 * the scene. Leaving fades the tab canvas, hides the background and slides the title out. When the
 * slide-out completes, OnCompleteHandler disables the tab canvas, destroys this object and shows
 * an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralnebex.SaveData;
using UnityEngine.Events;

namespace Ralnebex.Scene.Guest
{
    public class UIController : MonoBehaviour
    {
        [SerializeField] private GameObject background;
        [SerializeField] private TitlebarSlider titleSlider;
        [SerializeField] private GameObject _detailView;
        [SerializeField] private GameObject _guchiView;

        private TabCanvasChild tabCanvasChild;

        private void Start()
        {
            // tabCanvasChild comes from this same GameObject and is used by both onClickBackBtn
            // and OnCompleteHandler.
            tabCanvasChild = gameObject.GetComponent<TabCanvasChild>();

            titleSlider.SlideIn();
        }

        private void Update()
        {
            if (Ralnebex.Utility.IsDownBackKey())
            {
                // Checked in this order so that one press closes only one layer.
                if (_guchiView.activeSelf)
                {
                    _guchiView.GetComponent<GuchiViewController>().Close();
                }
                else if (_detailView.activeSelf)
                {
                    _detailView.GetComponent<DetailViewController>().CloseDetailView();
                }
                else
                {
                    onClickBackBtn();
                }
            }
        }

        public void onClickBackBtn()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);

            tabCanvasChild.OnFadeout();
            background.SetActive(false);
            // A repeated back press during the slide-out registers OnCompleteHandler only once.
            titleSlider.OnSlideOut.RemoveListener(OnCompleteHandler);
            titleSlider.OnSlideOut.AddListener(OnCompleteHandler);
            titleSlider.SlideOut();
        }

        public void OnCompleteHandler()
        {
            // Runs before this object is destroyed, so the tab canvas is disabled before the
            // scene's root goes away.
            tabCanvasChild.OnDisable();
            Destroy(gameObject);
            SingletonMonoBehaviour<GoogleAdsMob>.Instance.ShowInterstitial();
        }
    }
}

/*
 * Runs the food tab's lifetime: Start slides the title bar in, and the back key or back button
 * plays a sound, fades the tab, hides layer1 and slides the title bar out. OnCompleteHandler runs
 * when the slide-out ends. It disables the tab child, destroys this object and shows an
 * interstitial.
 */
using Ralnebex.SaveData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ralnebex.Scene.Food
{
    public class UIController : MonoBehaviour
    {
        [SerializeField] private GameObject layer1;
        [SerializeField] private TitlebarSlider titleSlider;
        private TabCanvasChild tabCanvasChild;

        private void Start()
        {
            tabCanvasChild = gameObject.GetComponent<TabCanvasChild>();
            titleSlider.SlideIn();
        }

        private void Update()
        {
            if (Ralnebex.Utility.IsDownBackKey())
            {
                onClickBackBtn();
            }
        }

        public void onClickBackBtn()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);

            tabCanvasChild.OnFadeout();
            layer1.SetActive(false);
            // Back can be pressed again during the slide-out, so the handler is removed first to
            // keep exactly one registration.
            titleSlider.OnSlideOut.RemoveListener(OnCompleteHandler);
            titleSlider.OnSlideOut.AddListener(OnCompleteHandler);
            titleSlider.SlideOut();
        }

        public void OnCompleteHandler()
        {
            tabCanvasChild.OnDisable();
            Destroy(gameObject);
            SingletonMonoBehaviour<GoogleAdsMob>.Instance.ShowInterstitial();
        }
    }
}

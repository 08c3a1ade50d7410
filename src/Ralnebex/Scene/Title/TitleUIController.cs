/*
 * Drives the title screen. Start plays the main BGM and begins loading the HouseAd scene
 * additively and the Main scene, with both activations held. After 30 ms HouseAd is activated and
 * the main button appears. Meanwhile the overlay fades in, and then the touch-to-start prompt
 * pulses forever. A tap on the title activates Main once. Update hides the ad image after five
 * seconds and sends the back key to DoSDKCallQuit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using System;

namespace Ralnebex.Scene.Title
{
    public class TitleUIController : MonoBehaviour
    {
        const float ODINAD_FLIPPING_INTERVAL = 4f;
        const float ODINAD_FLIPPING_TRANSITION = 1f;
        const float ODINAD_FLIPPING_ANGLE = 20f;

        const float UIELEMENT_PREWAIT = 0.5f;
        const float LOGO_TRANSITION = 3f;
        const float TOUCHTOSTART_TRANSITION = 0.5f;
        const float TOUCHTOSTART_INTERVAL = 3f;

        [SerializeField] GameObject overlayBackground;
        [SerializeField] GameObject touchToStart;
        [SerializeField] GameObject _debugButton;
        [SerializeField] GameObject _backKeyMenuPrefab;
        GameObject _backKeyMenu;

        [SerializeField] Image image_Ad;
        float time_Ad = 0;

        [SerializeField] GameObject _mainButton;

        AsyncOperation _mainAsync;
        AsyncOperation _houseAdAsync;

        private void Awake()
        {
            // The debug button appears only in debug builds.
            _debugButton.SetActive(Debug.isDebugBuild);
            // The main button stays hidden until the 30 ms timer in Start shows it.
            _mainButton.SetActive(false);
        }

        void Start()
        {
            SoundManager.Instance.PlayBGM(SoundManager.BGM.Main);

            // 非同期でハウス広告読み込み
            _houseAdAsync = SceneManager.LoadSceneAsync("HouseAd", LoadSceneMode.Additive);
            // Both loads are held. Unity works through async scene loads in order, so Main can
            // finish only after HouseAd is allowed to activate.
            _houseAdAsync.allowSceneActivation = false;

            StartCoroutine(FadeInUIElements());

            // 先にMainをロードしておく
            _mainAsync = SceneManager.LoadSceneAsync("Main");
            _mainAsync.allowSceneActivation = false;

            Observable
                .Timer(TimeSpan.FromMilliseconds(30))
                .Subscribe(_ =>
                {
                    // Releasing HouseAd here lets the queued Main load go on, while Main itself
                    // waits for OnClickTitle.
                    _houseAdAsync.allowSceneActivation = true;
                    _mainButton.SetActive(true);
                })
                .AddTo(this);
        }

        void Update()
        {
            // 5秒後に広告画像を消す
            time_Ad += Time.deltaTime;
            // time_Ad only grows, so once 5 seconds pass the image is deactivated again on every
            // frame.
            if (time_Ad > 5)
            {
                image_Ad.gameObject.SetActive(false);
            }

            // 唤起退出界面
            if (Utility.IsDownBackKey())
            {
                TalkingDataGA.DoSDKCallQuit();
                Debug.Log("------------------------调用退出接口");
            }
        }

        IEnumerator FadeInUIElements()
        {

            yield return new WaitForSeconds(UIELEMENT_PREWAIT);

            // The touch prompt loop starts only from the completion callback, after 0.5 s of
            // waiting plus the 3 s overlay fade.
            CanvasFader.Begin(overlayBackground, false, LOGO_TRANSITION, true, () =>
            {
                StartCoroutine(FadeTouchToStart());
            });

        }

        IEnumerator FadeTouchToStart()
        {
            var isFadeOut = false;

            // Each cycle is a 0.5 s fade-in, a 3 s hold and a 0.5 s fade-out, with no pause before
            // the next fade-in, so one cycle takes 4 s.
            while (true)
            {
                CanvasFader.Begin(touchToStart, isFadeOut, TOUCHTOSTART_TRANSITION, true);

                yield return new WaitForSeconds(TOUCHTOSTART_TRANSITION);

                if (!isFadeOut)
                {
                    yield return new WaitForSeconds(TOUCHTOSTART_INTERVAL);
                }

                isFadeOut = !isFadeOut;
            }
        }

        public void OnClickOfficialAd()
        {
            TalkingDataGA.DoCallTap();
            Debug.Log("----------------------------------调用taptap");
        }

        public void OnClickShareButton()
        {
        }

        //  当座払い代わりにタイトルタップをさせる
        public void OnClickTitle()
        {
            // The check means a second tap plays no sound and does not set activation again.
            if (_mainAsync.allowSceneActivation == false)
            {
                SoundManager.Instance.PlaySE(SoundManager.SE.Select);
                _mainAsync.allowSceneActivation = true;
            }
        }

        public void OnClickDebug()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);
            SceneManager.LoadScene("Debug");
        }
    }
}

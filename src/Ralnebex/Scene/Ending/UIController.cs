/*
 * Shows an ending or opening sequence in its own additively loaded scene. ShowEnding stores an
 * Intent in IntentManager under the scene name and starts the load. The loaded controller's Start
 * fetches that Intent by its own scene name, applies images and texts, fades in and plays the BGM.
 * Returning, by button or back key, blocks input with a mask and optionally fades it in. It then
 * runs the Intent's callback and unloads the scene.
 */
using Ralnebex.Json.Entity;
using Ralnebex.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ralnebex.Scene.Ending
{
    [RequireComponent(typeof(Canvas))]
    public class UIController : MonoBehaviour
    {
        [SerializeField] private Image background;
        [SerializeField] private Image foreground;
        [SerializeField] private Image stillImage;
        [SerializeField] private GameObject messageBeforeStill;
        [SerializeField] private GameObject messageAfterStill;
        [SerializeField] private GameObject foregroundContainer;
        [SerializeField] private float backgroundTransitionTime;
        [SerializeField] private RectTransform fadeYardstick;

        private bool _isOverlayBackgroundShown;
        [SerializeField] private GameObject transitionMask;
        [SerializeField] private float sceneTransitionTime;
        private Intent _intent;

        public static void ShowEnding(Intent intent)
        {
            // The Intent is stored before the load starts, and under the same name as the scene,
            // because Start looks it up by gameObject.scene.name.
            SingletonMonoBehaviour<IntentManager>.Instance.SetIntent("Ending", intent);
            SceneManager.LoadSceneAsync("Ending", LoadSceneMode.Additive);

            // The banner is hidden for every intent except prolog ones.
            if (!intent.IsProlog)
            {
                SingletonMonoBehaviour<GoogleAdsMob>.Instance.HideBanner();
            }
        }

        private void Start()
        {
            _intent = (Intent) SingletonMonoBehaviour<IntentManager>.Instance.GetIntent(gameObject.scene.name);
            if (_intent == null)
            {
                Debug.LogError("NO INTENT RECEIVED.");
            }
            else
            {
                // A null sprite leaves the image's existing sprite unchanged, so an intent without
                // a still image keeps the scene's default.
                SetImage(background, _intent.Background);
                SetImage(stillImage, _intent.StillImage);

                // スチルは幅544px, 高さ328px
                var rect = stillImage.transform.parent.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(544.0f, 328.0f);

                // Empty or null messages leave their text objects untouched, so they are only
                // switched on when there is text.
                SetText(messageBeforeStill, _intent.MessageBeforeStill);
                SetText(messageAfterStill, _intent.MessageAfterStill);

                FadeInCanvas();
            }

            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(_intent.BgmId);
        }

        private void Update()
        {
            // Once the return has begun (the mask takes input), the back key does nothing more.
            if (Utility.IsDownBackKey() && !transitionMask.GetComponent<Image>().raycastTarget)
            {
                OnClickReturn();
            }
        }

        private void SetText(GameObject tex, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                // do nothing
                return;
            }

            tex.SetActive(true);
            tex.GetComponent<Text>().text = str;
        }

        private void SetImage(Image target, Sprite sprite)
        {
            if (sprite == null)
            {
                // do nothing
            }
            else
            {
                target.sprite = sprite;
                target.SetNativeSize();
            }
        }

        private void FadeInCanvas()
        {
            // With fade-in disabled the duration is 0, so the canvas appears immediately.
            CanvasFader.Begin(gameObject, false,
                _intent.EnableFadeIn ? sceneTransitionTime : 0f, false, null);
        }

        public void OnClickReturn()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
            // Blocks further clicks, and also serves as the flag Update checks, so the return
            // sequence starts only once.
            transitionMask.GetComponent<Image>().raycastTarget = true;
            if (_intent.EnableFadeOut)
            {
                // With fade-out enabled, OnFadeOutComplete runs once the mask has faded over
                // sceneTransitionTime; otherwise it runs at once.
                CanvasFader.Begin(transitionMask, false,
                    sceneTransitionTime, false, OnFadeOutComplete);
            }
            else
            {
                OnFadeOutComplete();
            }
        }

        private void OnFadeOutComplete()
        {
            // The callback runs before the unload is started, so the caller can restore its state,
            // such as BGM and banner, as the scene goes away.
            if (_intent.CallbackComplete != null)
            {
                _intent.CallbackComplete();
            }

            SceneManager.UnloadSceneAsync(gameObject.scene.name);
        }
    }
}

/*
 * Runs the settings screen, which is shown as one child under a shared parent. Start reads the
 * saved system-menu flags into the BGM, SE and push toggle sprites, and slides the title bar in.
 * Each toggle handler flips its saved "disabled" flag and redraws its sprites. The back button
 * hides the layer and slides the title bar out, and OnCompleteHandler then destroys the screen.
 * Update sends the back key to the staff panel first, then the license panel, then the back
 * button.
 */
using Ralnebex.SaveData;
using UnityEngine;
using UnityEngine.UI;

namespace Ralnebex.Scene.Setting
{
    /// <summary>
    /// 設定画面のUIコントローラ
    /// </summary>
    public class UIController : MonoBehaviour
    {
        [SerializeField]
        TitlebarSlider titleSlider;
        [SerializeField]
        Image bgmButton;
        [SerializeField]
        Image bgmDot;
        [SerializeField]
        Image seButton;
        [SerializeField]
        Image seDot;
        [SerializeField]
        Image pushButton;
        [SerializeField]
        Image pushDot;
        [SerializeField]
        CanvasGroup layer1CanvasGroup;
        [SerializeField]
        Text versionText;
        /// <summary>
        /// The four sprites always change in pairs through ReplaceButtonSprites: BUTTON_ON goes
        /// with DOT_ON, and BUTTON_OFF goes with DOT_OFF.
        /// </summary>
        [SerializeField]
        Sprite BUTTON_ON;
        [SerializeField]
        Sprite BUTTON_OFF;
        [SerializeField]
        Sprite DOT_ON;
        [SerializeField]
        Sprite DOT_OFF;
        /// <summary>
        /// The staff and license panels are switched on and off in place rather than spawned, and
        /// Update checks activeSelf on them to decide what the back key closes.
        /// </summary>
        [SerializeField]
        GameObject _staffObj;
        [SerializeField]
        GameObject _licenseObj;
        [SerializeField]
        GameObject _helpPrefab;

        SaveManager _save;
        TabCanvasChild _tabCanvasChild;

        /// <summary>
        /// 初期処理
        /// </summary>
        void Start()
        {
            _save = SaveManager.Instance;
            _tabCanvasChild = gameObject.GetComponent<TabCanvasChild>();

            titleSlider.SlideIn();
            // The label's authored text is used as the format string, so "Ver {0}" with version
            // 1.2 becomes "Ver 1.2".
            versionText.text = string.Format(versionText.text, Application.version);
            InitializeButtonSprites();

            // 来た時に広告を非表示
            GoogleAdsMob.Instance.HideBanner();
        }

        void Update()
        {
            // OnClickHelp adds a third child under the same parent, so while help is open the
            // count is 3 and this screen ignores the back key.
            if ((transform.parent.childCount == 2) &&
                Utility.IsDownBackKey())
            {
                if (_staffObj.activeSelf)
                {
                    OnClickDismissStaff();
                }
                else if (_licenseObj.activeSelf)
                {
                    OnClickDismissLicense();
                }
                else
                {
                    onClickBackBtn();
                }
            }
        }

        void InitializeButtonSprites()
        {
            // The save stores "disabled" flags, so each one is negated to get the on state that
            // the sprites show.
            ReplaceButtonSprites(!_save.SystemMenu.isBgmDisabled, bgmButton, bgmDot);
            ReplaceButtonSprites(!_save.SystemMenu.isSeDisabled, seButton, seDot);
            ReplaceButtonSprites(!_save.SystemMenu.isNotificationDisabled, pushButton, pushDot);
        }

        /// <summary>
        /// isOn is the on state, so true shows the ON sprites for both the button and its dot.
        /// </summary>
        void ReplaceButtonSprites(bool isOn, Image button, Image dot)
        {
            if (isOn)
            {
                button.sprite = BUTTON_ON;
                dot.sprite = DOT_ON;
                return;
            }
            button.sprite = BUTTON_OFF;
            dot.sprite = DOT_OFF;
        }

        public void OnClickBgm()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);
            //  isBgmDisabledを反転
            _save.SystemMenu.isBgmDisabled = !_save.SystemMenu.isBgmDisabled;
            // The sprites are redrawn after the flip, so they show the new state.
            ReplaceButtonSprites(!_save.SystemMenu.isBgmDisabled, bgmButton, bgmDot);
            // A true flag stops the music, and a false flag restarts the main track from this
            // screen.
            if (_save.SystemMenu.isBgmDisabled)
            {
                SoundManager.Instance.StopBGM();
            }
            else
            {
                SoundManager.Instance.PlayBGM(SoundManager.BGM.Main);
            }
        }

        public void OnClickSe()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);
            //  isSeDisabledを反転
            _save.SystemMenu.isSeDisabled = !_save.SystemMenu.isSeDisabled;
            // The select sound above plays before the flag is flipped.
            ReplaceButtonSprites(!_save.SystemMenu.isSeDisabled, seButton, seDot);
        }

        /// <summary>
        /// プッシュ通知押下時
        /// </summary>
        public void OnClickPush()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);
            //  isNotificationDisabledを反転
            _save.SystemMenu.isNotificationDisabled = !_save.SystemMenu.isNotificationDisabled;
            // ボタン画像変更
            ReplaceButtonSprites(!_save.SystemMenu.isNotificationDisabled, pushButton, pushDot);
        }

        /// <summary>
        /// ヘルプ押下時
        /// </summary>
        public void OnClickHelp()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);
            // HelpPrefab生成
            Instantiate(_helpPrefab, transform.parent);
        }

        /// <summary>
        /// スタッフボタン
        /// </summary>
        public void OnClickShowStaff()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);
            _staffObj.SetActive(true);
        }

        /// <summary>
        /// スタッフ画面の×を押した時
        /// </summary>
        public void OnClickDismissStaff()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Back);
            _staffObj.SetActive(false);
        }

        /// <summary>
        /// ライセンスボタン
        /// </summary>
        public void OnClickShowLicense()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);
            _licenseObj.SetActive(true);
        }

        /// <summary>
        /// ライセンスの×を押した時
        /// </summary>
        public void OnClickDismissLicense()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Back);
            _licenseObj.SetActive(false);
        }

        public void onClickBackBtn()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Back);

            _tabCanvasChild.OnFadeout();

            // Setting alpha and interactable to off hides the layer and blocks further clicks
            // during the slide-out.
            layer1CanvasGroup.interactable = false;
            layer1CanvasGroup.alpha = 0;
            // The handler is removed before it is added, so pressing back more than once still
            // leaves only one registration.
            titleSlider.OnSlideOut.RemoveListener(OnCompleteHandler);
            titleSlider.OnSlideOut.AddListener(OnCompleteHandler);
            titleSlider.SlideOut();
        }

        public void OnCompleteHandler()
        {
            // The tab child is notified before this object is destroyed, and the banner hidden in
            // Start is shown again afterwards.
            _tabCanvasChild.OnDisable();
            Destroy(gameObject);
            GoogleAdsMob.Instance.ShowBanner();
        }
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ralnebex.Json;

namespace Ralnebex.SnsModal
{

    public class SnsModalController : MonoBehaviour, IScreenshotHandler
    {
        const string JAVA_CLASSNAME = "jp.co.pririmex.Ralnebex.utility.PersistentPicture";
        const string SNSMODAL_SCENEFILE = "SnsModal";

        [SerializeField]
        Image _shotImage;
        [SerializeField]
        Text _shotText;

        Texture2D _shotTex;
        string _shotPath;
        bool _isShotSaved;

        void Awake()
        {
            GetComponent<CanvasGroup>().alpha = 0;
            _shotText.text = JsonManager.Instance.System["SNS_INDEX_TEXT"];
        }

        void Update()
        {
            if (Utility.IsDownBackKey())
            {
                OnClickClose();
            }
        }

        public void OnScreenshotTaken(Texture2D screenshot)
        {
            ShowCanvas();
            _shotTex = screenshot;
        }

        public void OnScreenshotSaved(string screenshotPath)
        {
            _shotPath = screenshotPath;
            SetScreenshot(_shotTex);
        }

        public void OnClickClose()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Back);
            // The screenshot's texture and the sprite made of it go with the modal.
            if (_shotTex != null)
            {
                Destroy(_shotImage.sprite);
                Destroy(_shotTex);
            }
            Destroy(gameObject);
        }

        public void OnClickSave()
        {
            if (_isShotSaved) { return; }
            _isShotSaved = true;

            // スクリーンショットを保存
#if UNITY_ANDROID
            using (AndroidJavaObject jo = new AndroidJavaObject(JAVA_CLASSNAME))
            {
                jo.Call("setSource", _shotPath);
                jo.Call("copyFileIntoPictureDirectory");
            }
#elif UNITY_IOS
#else			
			// エディタ実行時はなにもしない
#endif

        }

        void ShowCanvas()
        {
            CanvasFader.Begin(
                gameObject,
                false,
                0,
                true,
                () =>
                {
                    gameObject.GetComponent<CanvasGroup>().interactable = true;
                }
            );
        }

        void SetScreenshot(Texture2D shotTex)
        {
            // ImageサイズをDelta調整
            RectTransform rectImage = _shotImage.GetComponent<RectTransform>();
            Vector2 sizeDelta = rectImage.sizeDelta;
            sizeDelta.x = shotTex.width * (sizeDelta.y / shotTex.height);
            rectImage.sizeDelta = sizeDelta;

            // テクスチャもImageサイズに合わせて拡縮
            TextureScale.Scale(shotTex, Mathf.CeilToInt(sizeDelta.x), Mathf.CeilToInt(sizeDelta.y));

            // テクスチャのサイズを元にSpriteを生成
            Rect rect = new Rect(0, 0, shotTex.width, shotTex.height);
            Sprite sprite = Sprite.Create(shotTex, rect, new Vector2(0.5f, 0.5f));
            _shotImage.sprite = sprite;
        }
    }
}

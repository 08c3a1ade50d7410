/*
 * Drives the review request window. Start chooses a message and a character image by whether the
 * game is cleared, and each button stores the player's choice through SaveManager.SaveReview
 * before closing the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ralnebex.Scene.Review
{
    public class UIController : MonoBehaviour
    {
        [SerializeField] Image _chara;
        [SerializeField] Text _message;

        void Start()
        {
			var saveData = SaveData.SaveManager.Instance;

            var isGameClear = saveData.IsGameClear;

            // The sprite built below keeps the old sprite's pivot in pixels by dividing it by the
            // new texture's size, so a pivot at (256, 0) on a 512-wide texture becomes (0.5, 0).
            Texture2D texture = null;
            if (isGameClear)
            {
                _message.text = Json.JsonManager.Instance.System["REVIEW_TEXT2"];
                texture = GetCharaTexture("ch3_00");
            }
            else
            {
                _message.text = Json.JsonManager.Instance.System["REVIEW_TEXT1"];
                texture = GetCharaTexture("ch1_01_03");
            }

            // スプライトを生成する(引数は順に、テクスチャ、スプライトの矩形領域、アンカーの座標(0.5, 0.5で中央))
            _chara.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(_chara.sprite.pivot.x / texture.width, _chara.sprite.pivot.y / texture.height));
        }

        /// <summary>
        /// Loads from Resources under Textures/chara; the as cast yields null when the asset is not
        /// a Texture2D.
        /// </summary>
        Texture2D GetCharaTexture(string fileName)
        {
            return (Resources.Load("Textures/chara/" + fileName) as Texture2D);
        }

        //ボタンが押された時の処理 「はい」
        public void OnClickYes()
        {
            // Turns the prompt off for good, then opens the store address taken from the Ids
            // table.
            var saveData = SaveData.SaveManager.Instance;

            // 表示しないように更新
            saveData.IsReview = false;
            saveData.SaveReview();

            Application.OpenURL(Json.JsonManager.Instance.Ids["STORE_URL_ANDROID"]);
            Destroy(gameObject);
        }

        //ボタンが押された時の処理 「あとで」
        public void OnClickNo()
        {
			// IsReview stays true, so the prompt can return once the count reset by ReviewManager
			// runs down again.
			var saveData = SaveData.SaveManager.Instance;

            saveData.SaveReview();
            Destroy(gameObject);
        }

        //ボタンが押された時の処理 「今度しない」
        public void OnClickNever()
        {
			// Works like the yes button but does not open the store.
			var saveData = SaveData.SaveManager.Instance;

            // 表示しないように更新
            saveData.IsReview = false;
            saveData.SaveReview();

            Destroy(gameObject);
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ralnebex.Scene.Help
{
    /// <summary>
    /// ヘルプシーンのコントロールクラスです。
    /// </summary>
    [RequireComponent(typeof(ScrollRectSnap))]
    public class UIController : MonoBehaviour
    {
        ScrollRectSnap _snap;     // ページング用コンポーネント

        private void Start()
        {
            _snap = GetComponent<ScrollRectSnap>();

            // Content内の要素数を取得しておく
            _snap.HorizontalPages = _snap.content.transform.childCount;
        }

        private void Update()
        {
            if (Utility.IsDownBackKey())
            {
                // The back key snaps to page 5; the Update check below then unloads the scene once
                // the scroll reaches the right end.
                _snap.SnapHorizontalTo(5);
            }
            // ゆっくり右にスワイプして行ったときに戻る制御
            if (_snap.normalizedPosition.x > 0.99)
            {
                Exit();
            }
        }

        void Exit()
        {
            // Unloads only this scene, so the help screen is expected to be loaded additively over
            // another scene.
            SceneManager.UnloadSceneAsync(gameObject.scene.name);
            // The scene is unloaded once, not again at each frame until it is gone.
            enabled = false;
        }
    }
}

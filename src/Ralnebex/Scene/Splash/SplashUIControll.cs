/*
 * Shows the splash and hands off to the Title scene. A load that has not yet run the
 * save-initialisation step counts as a first launch. On other launches the Title load starts at
 * once with activation held. After 1.5 seconds the canvas fades in. If the save is initialised,
 * Title is activated at that point. Otherwise the opening prologue plays first, and
 * OnCallbackComplete activates Title when the prologue finishes.
 */
using Ralnebex.SaveData;
using Ralnebex.Scene.Ending;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ralnebex.Scene.Splash
{
    public class SplashUIControll : MonoBehaviour
    {
        [SerializeField]
        GameObject _logo;
        [SerializeField]
        Camera _camera;

        AsyncOperation _async;
        bool _isFirstLaunch;

        private void Start()
        {
            // The argument passed to DoCallAD is String.Empty.
            TalkingDataGA.DoCallAD(String.Empty);
            Debug.Log("调用开屏了---------------------");
            // 画面の表示回数を制限
            QualitySettings.vSyncCount = 0;
            // 45FPSの設定
            Application.targetFrameRate = 45;

            //  まだセーブファイルが初期化されていなかったら初期化ファイルとみなして終了処理時に再起動を掛ける
            _isFirstLaunch = (SaveManager.Instance.IsSaveInited == false);

            //  セーブが初期化されていた場合、バックグラウンドでタイトルシーンを読み込む
            if (!_isFirstLaunch)
            {
                // Activation stays off so that Title finishes loading in the background and does
                // not replace the splash.
                AsyncLoadTitle();
            }

            // AddTo(this) disposes both timers if this component is destroyed before they fire.
            Observable
                .Timer(TimeSpan.FromSeconds(1))
                .Subscribe(_ =>
                {
                    SoundManager.Instance.PlaySE(SoundManager.SE.Splash);
                })
                .AddTo(this);

            Observable
                .Timer(TimeSpan.FromSeconds(1.5))
                .Subscribe(_ =>
                {
                    // At this point the save flag is checked again, rather than the _isFirstLaunch
                    // value stored earlier.
                    CanvasFader.Begin(gameObject, true, 0.25f);

                    // 初期化画像表示処理
                    if (SaveManager.Instance.IsSaveInited)
                    {
                        OnCallbackComplete();
                    }
                    else
                    {

                        // The camera background is set to black before the opening is shown over
                        // it.
                        _camera.backgroundColor = Color.black;
                        IntentBuilder builder = new IntentBuilder();
                        Intent intent = builder
                            .SetOpening()
                            .SetIsProloge(true)
                            .SetFadeIn(true)
                            .SetCallbackComplete(OnCallbackComplete)
                            .GetIntent();
                        // OnCallbackComplete is passed as the completion callback, and it
                        // activates the Title load that is started right after this call.
                        UIController.ShowEnding(intent);

                        //  それと同じタイミングでタイトルシーンを裏で読み込む（上のシーンのフラグによって無効化している）
                        AsyncLoadTitle();
                    }
                })
                .AddTo(this);
        }

        private void AsyncLoadTitle()
        {
            _async = SceneManager.LoadSceneAsync("Title");
            // Holding activation means the scene switch happens only when OnCallbackComplete sets
            // it to true.
            _async.allowSceneActivation = false;
        }

        public void OnCallbackComplete()
        {
            // On first launch the title load started with the opening is activated.
            if (_isFirstLaunch)
            {
                _async.allowSceneActivation = true;
                return;
            }
            // _async is set here because Start began the load whenever _isFirstLaunch was false.
            _async.allowSceneActivation = true;
        }
    }
}

/*
 * Takes a screenshot one frame after this component starts. The capture is written as a PNG to a
 * randomly named file in the temporary cache. Handlers on the same GameObject are told first with
 * the texture and then with the saved path. Those handlers receive both callbacks in that order,
 * in the same frame.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ralnebex.SnsModal
{
    public class ScreenshotManager : MonoBehaviour
    {
        Texture2D _shot;
        string _shotPath;

        void Start()
        {
            StartCoroutine(RunScreenshot());
        }

        System.Collections.IEnumerator RunScreenshot()
        {
            // ReadPixels reads the frame buffer, so the capture waits until the frame has finished
            // rendering.
            yield return new WaitForEndOfFrame();
            TakeScreenshot();
            SaveScreenshot();

        }

        void TakeScreenshot()
        {
            // スクリーンショットを撮影
            _shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            _shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            _shot.Apply();

            // ExecuteEvents.Execute targets only this GameObject, so only IScreenshotHandler
            // components attached here receive the texture.
            ExecuteEvents.Execute<IScreenshotHandler>(
                gameObject,
                null,
                (r, eventData) => r.OnScreenshotTaken(_shot)
            );
        }

        void SaveScreenshot()
        {
            // スクリーンショットを保存
            _shotPath = GetScreenshotFilename("png");
            byte[] bytes = _shot.EncodeToPNG();
            File.WriteAllBytes(_shotPath, bytes);

            ExecuteEvents.Execute<IScreenshotHandler>(
                gameObject,
                null,
                (r, eventData) => r.OnScreenshotSaved(_shotPath)
            );
        }

        string GetScreenshotFilename(string extension)
        {
            // The extension of the random name is cut at its last dot and replaced, so
            // "abcd1234.xyz" becomes "abcd1234.png".
            string name = Path.GetRandomFileName();
            name = name.Remove(name.LastIndexOf('.'));
            name += ".";
            name += extension;

            return Path.Combine(Application.temporaryCachePath, name);
        }
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

namespace Ralnebex.SnsModal
{
    /// <summary>
    /// Receives ScreenshotManager's results through ExecuteEvents: "taken" first, then "saved".
    /// </summary>
    public interface IScreenshotHandler : IEventSystemHandler
    {
        void OnScreenshotTaken(Texture2D screenshot);
        void OnScreenshotSaved(string screenshotPath);
    }
}

using Ralnebex.Json;
using Ralnebex.Json.Entity;
using UnityEngine;

namespace Ralnebex.Scene.Ending
{
    /// <summary>
    /// Settings handed to the ending scene through IntentManager; unset text or sprites are simply
    /// skipped by the player.
    /// </summary>
    public class Intent
    {
        // コールバック型定義
        public delegate void OnCompleteIntent();

        public OnCompleteIntent CallbackComplete;

        // message before still-image
        public string MessageBeforeStill { get; set; }

        // message after still-image
        public string MessageAfterStill { get; set; }

        // is enable fade-in
        public bool EnableFadeIn { get; set; }

        // is enable fade-out
        public bool EnableFadeOut { get; set; }

        // background
        public Sprite Background { get; set; }

        // timing of overlay foreground resource positioned at front. depended at scroll-position
        public float ShowForegroundAt { get; set; }

        // still-image
        public Sprite StillImage { get; set; }

        // background-music
        public SoundManager.BGM BgmId { get; set; }

        /// <summary>
        /// When true, ShowEnding leaves the ad banner visible.
        /// </summary>
        public bool IsProlog { get; set; }
    }
}

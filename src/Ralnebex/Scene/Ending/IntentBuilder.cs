/*
 * Fluent builder around a single Intent created in the constructor. Each setter writes fields on
 * it and returns this, so calls can be chained. GetIntent returns that same instance. SetOpening
 * and SetEnding both write MessageBeforeStill and Background, so the last of them called decides
 * those values.
 */
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using UnityEngine;

namespace Ralnebex.Scene.Ending
{
    public class IntentBuilder
    {
        private const string ENDING_BG_FORMAT = "Textures/bg/ending{0:D2}";
        private const string BACKGROUND_IMAGE = "Textures/bg/bg04_01";

        private const float OP_FOREGROUND_THRESHOLD = 790f;
        private const float ED1_FOREGROUND_THRESHOLD = 600f;

        private Intent _intent;

        public IntentBuilder()
        {
            _intent = new Intent();
        }

        public IntentBuilder SetFadeIn(bool b)
        {
            _intent.EnableFadeIn = b;
            return this;
        }

        public IntentBuilder SetFadeOut(bool b)
        {
            _intent.EnableFadeOut = b;
            return this;
        }

        public IntentBuilder SetOpening()
        {
            _intent.MessageBeforeStill = SingletonMonoBehaviour<JsonManager>.Instance.System["OPENING_TEXT"];
            _intent.Background = Resources.Load<Sprite>(BACKGROUND_IMAGE);
            // The opening's value is stored as-is for the Ending scene to read.
            _intent.ShowForegroundAt = OP_FOREGROUND_THRESHOLD;
            _intent.BgmId = SoundManager.BGM.EndingNormal;
            return this;
        }

        public IntentBuilder SetIsProloge(bool isProlog)
        {
            _intent.IsProlog = isProlog;
            return this;
        }

        public IntentBuilder SetEnding(int id)
        {
            // Text, still image and BGM all come from the ending with this id, which is also the
            // ending dictionary key used by the diary.
            var ending = SingletonMonoBehaviour<JsonManager>.Instance.Endings[id];
            _intent.MessageBeforeStill = ending.text_1;
            _intent.MessageAfterStill = ending.text_2;
            _intent.Background = Resources.Load<Sprite>(BACKGROUND_IMAGE);
            // The still image path uses the id with two digits, e.g. id 3 gives
            // "Textures/bg/ending03".
            _intent.StillImage = Resources.Load<Sprite>(string.Format(ENDING_BG_FORMAT, id));
            // bgm_id from the data is cast straight to the BGM enum.
            _intent.BgmId = (SoundManager.BGM) ending.bgm_id;
            return this;
        }

        public IntentBuilder SetCallbackComplete(Intent.OnCompleteIntent callback)
        {
            _intent.CallbackComplete = callback;
            return this;
        }

        public Intent GetIntent()
        {
            return _intent;
        }
    }
}

/*
 * Builds Resources paths for guest-scene sprites from ids and enum values, padding each number to
 * two digits. It loads them with Resources.Load, which returns null when no sprite matches the
 * path. A lazily filled array maps food ids to image indexes from the JSON food table.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralnebex.Json;
using Ralnebex.Json.Entity;

namespace Ralnebex.Scene.Guest
{
    /// <summary>
    /// Guest シーンで共用する便利メソッド等を定義したクラスです。
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// ゲストのキャラ絵リソースのパスのフォーマットです。
        /// </summary>
        const string CHARA_RESOURCE = "Textures/chara/ch2_{0:D2}_{1:D2}";

        /// <summary>
        /// Guests are grouped in fours: the quotient of the id picks the first number in the
        /// character path, and the remainder picks a block of four sprites.
        /// </summary>
        const int CHARA_SPRITE_PER = 4;

        /// <summary>
        /// 料理のリソースのパスのフォーマットです。
        /// </summary>
        const string ODEN_RESOURCE = "Textures/oden/od3_{0:D2}";

        /// <summary>
        /// ポップレベルゲージ絵リソースのパスのフォーマットです。
        /// </summary>
        const string GAUGE_RESOURCE = "Textures/system/level_{0:D2}";

        /// <summary>
        /// 愚痴表示セルの絵リソースのパスのフォーマットです。
        /// </summary>
        const string CELL_RESOURCE = "Textures/balloon/textindex{0:D2}";

        /// <summary>
        /// 愚痴表示セルのロック絵リソースのパスのフォーマットです。
        /// </summary>
        const string CELL_LOCK_RESOURCE = "Textures/chara/ch5_{0:D2}";

        /// <summary>
        /// 料理のリソースのインデックスのキャッシュです。
        /// </summary>
        static int[] _odenImageIndex = null;

        /// <summary>
        /// ゲストのキャラ絵のスプライトを取得します。
        /// </summary>
        /// <param name="guestId">ゲストID。</param>
        /// <param name="popLevel">ポッピードレベル。</param>
        /// <returns>キャラ絵のスプライト。</returns>
        public static Sprite GetGuestImage(int guestId, PopLevel popLevel)
        {
            int chapter = guestId / CHARA_SPRITE_PER;
            // The second number reduces to (guestId % 4) * 4 + popLevel. For example, guest 5 at
            // pop level 2 gives chapter 1 and 1 * 4 + 2 = 6, so the path is ch2_02_06; guest 0 at
            // level 0 gives ch2_01_00.
            string imagePath = string.Format(CHARA_RESOURCE, chapter + 1, (guestId + 1 - chapter * CHARA_SPRITE_PER + CHARA_SPRITE_PER - 1) % CHARA_SPRITE_PER * CHARA_SPRITE_PER + (int)popLevel);
            return Resources.Load(imagePath, typeof(Sprite)) as Sprite;
        }

        /// <summary>
        /// 料理のIDを基に料理の画像を取得します。
        /// </summary>
        /// <param name="foodId">料理のID。</param>
        /// <returns>料理の画像。</returns>
        public static Sprite GetFoodSprite(int foodId)
        {
            // The food id itself goes into the path, so id 7 loads od3_07.
            return Resources.Load<Sprite>(string.Format(ODEN_RESOURCE, foodId));
        }

        /// <summary>
        /// ポップレベルを基にゲージの画像を取得します。
        /// </summary>
        /// <param name="lv">ポップレベル。</param>
        /// <returns>ゲージの画像。</returns>
        public static Sprite GetGaugeSprite(PopLevel lv)
        {
            return Resources.Load<Sprite>(string.Format(GAUGE_RESOURCE, (int)lv));
        }

        /// <summary>
        /// 愚痴セルの画像を取得します。
        /// </summary>
        public static Sprite GetCellSprite(BalloonType type)
        {
            return Resources.Load<Sprite>(string.Format(CELL_RESOURCE, (int)type));
        }

        /// <summary>
        /// 愚痴セルのロック画像を取得します。
        /// </summary>
        public static Sprite GetLockCellSprite(int guestId)
        {
            // The file name is one-based, so guest 0 loads ch5_01.
            return Resources.Load<Sprite>(string.Format(CELL_LOCK_RESOURCE, guestId + 1));
        }

        /// <summary>
        /// 料理のIDを基に料理のリソースのインデックスを取得します。
        /// </summary>
        /// <param name="foodId">料理のID。</param>
        /// <returns>料理のリソースのインデックス。</returns>
        private static int GetOdenImageIndex(int foodId)
        {
            // Built once, on the first call, from the food table in the order its Values
            // enumerate, and kept for the rest of the run. foodId is a position in that order, not
            // a key, so an id at or past the count throws IndexOutOfRangeException.
            if (_odenImageIndex == null)
            {
                JsonManager jsonManager = SingletonMonoBehaviour<JsonManager>.Instance;
                _odenImageIndex = new int[jsonManager.Foods.Count];
                int i = 0;
                foreach (var food in jsonManager.Foods.Values)
                {
                    _odenImageIndex[i++] = food.image_index;
                }
            }
            return _odenImageIndex[foodId];
        }
    }
}

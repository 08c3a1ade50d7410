/*
 * Fixed numbers shared by guest code: the counts of guests, categories and stages, the appearance
 * interval, and the coordinates of the places where guests stand.
 */
using UnityEngine;

namespace GuestDef
{
	public static class GuestDef
	{
        public const int GUEST_NUMBER = 60;                             // ゲストの数
        public const int GUEST_CATEGORY = 15;                           // カテゴリ数
        public const int GUEST_STAGE = 4;                               // ステージ数
		public const float GUEST_APPEAR_INTERVAL = 10;   				// お客さん出現の間隔
        /// <summary>
        /// Three x coordinates, one per standing slot, all sharing the single y below.
        /// </summary>
        public static readonly float[] GUEST_POSITION_X = { -176f, 8.4f, 188.3f };
        public static readonly float GUEST_POSITION_Y = -368f;
    }
}

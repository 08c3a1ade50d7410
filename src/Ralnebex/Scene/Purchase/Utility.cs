/*
 * Loads food and badge sprites from Resources by formatting ids into resource paths.
 */
using UnityEngine;

namespace Ralnebex.Scene.Purchase
{
    public class Utility
    {
        const string ODEN_RESOURCE = "Textures/oden/od0_{0:D2}_{1:D2}";
        const string ODENSLOT_RESOURCE = "Textures/oden/od3_{0:D2}";
        const string BADGE_RESOURCE = "Textures/system/mark{0:D2}";

        /// <summary>
        /// Maps a food id, used as the index, to the number in its sprite file names; the 19
        /// entries cover ids 0 to 18.
        /// </summary>
        static int[] ODENID_SPRITEID_TABLE = new int[]{
            0,//oden id: start from 0
            1,2,3,
            10,11,12,
            4,5,6,
            13,14,15,
            7,8,9,
            16,17,18
        };

        public static Sprite GetButtonSprite(int odenId, bool selected)
        {
            // Selected buttons use set 1 and others set 2, both zero-padded: id 4 selected loads
            // od0_01_10.
            return Resources.Load<Sprite>(string.Format(ODEN_RESOURCE, selected ? 1 : 2, ODENID_SPRITEID_TABLE[odenId]));
        }

        public static Sprite GetButtonBadgeSprite(int number)
        {
            return Resources.Load<Sprite>(string.Format(BADGE_RESOURCE, number));
        }

        public static Sprite GetSlotSprite(int odenId)
        {
            return Resources.Load<Sprite>(string.Format(ODENSLOT_RESOURCE, ODENID_SPRITEID_TABLE[odenId]));
        }
    }
}

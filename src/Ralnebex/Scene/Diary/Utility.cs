/*
 * Resolves diary sprites from Resources by formatting ids into two-digit path names.
 */
using Ralnebex.Json.Entity;
using UnityEngine;

namespace Ralnebex.Scene.Diary
{
    public class Utility
    {
        private const int OYAJI_ID = -1;
        private const string GUEST_RESOURCE = "Textures/chara/ch4_{0:D2}";
        private const string BALLOON_RESOURCE = "Textures/balloon/textindex{0:D2}";

        public static int GetOyajiId()
        {
            return OYAJI_ID;
        }

        public static Sprite GetGuestIcon(int guestId)
        {
            // Ids are shifted by one before formatting: -1 from GetOyajiId gives
            // "Textures/chara/ch4_00", and guest 0 gives "ch4_01".
            guestId++;
            return Resources.Load<Sprite>(string.Format(GUEST_RESOURCE, guestId));
        }

        public static Sprite GetBalloonSprite(BalloonType type)
        {
            return Resources.Load<Sprite>(string.Format(BALLOON_RESOURCE, (int) type));
        }
    }
}

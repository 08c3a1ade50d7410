/*
 * Lists the PlayerPrefs key names that SaveManager reads and writes, one static string per saved
 * value; changing a value leaves data saved under the old name unread.
 */
namespace Ralnebex.SaveData {
    public class SaveKey {
        /// <summary>
        /// Load treats the mere presence of this key as the sign that every other key was written.
        /// </summary>
        public static string PREF_KEY_SAVE_VERSION = "PREF_KEY_SAVE_VERSION";
        public static string PREF_KEY_IS_SAVE_INITED = "PREF_KEY_IS_SAVE_INITED";
        public static string PREF_KEY_RELEASE_FOOD_IDS = "PREF_KEY_RELEASE_FOOD_IDS";
        /// <summary>
        /// Used as a prefix: SaveManager appends a character id, so id 3 is stored under
        /// PREF_KEY_RELEASE_GUCHI_3.
        /// </summary>
        public static string PREF_KEY_RELEASE_GUCHI = "PREF_KEY_RELEASE_GUCHI_";
        public static string PREF_KEY_RELEASE_GUEST = "PREF_KEY_RELEASE_GUEST";
        public static string PREF_KEY_IS_BGM = "PREF_KEY_IS_BGM";
        public static string PREF_KEY_IS_SE = "PREF_KEY_IS_SE";
        public static string PREF_KEY_IS_NOTIFICATION = "PREF_KEY_IS_NOTIFICATION";
        public static string PREF_KEY_MONEY = "PREF_KEY_MONEY";
        public static string PREF_KEY_SEAT_GUEST_IDS = "PREF_KEY_SEAT_GUEST_IDS";
        /// <summary>
        /// Holds the serialized GuestSeta list, while the key above holds only the seat guest ids.
        /// </summary>
        public static string PREF_KEY_SEAT_GUEST_SEATS = "PREF_KEY_SEAT_GUEST_SEATS";
        public static string PREF_KEY_BALLOONS = "PREF_KEY_BALLOONS";
        public static string PREF_KEY_SERVED_FOOD_IDS = "PREF_KEY_SERVED_FOOD_IDS";
        public static string PREF_KEY_SERVED_FOODS_AVAILABLE_TIME = "PREF_KEY_SERVED_FOODS_AVAILABLE_TIME";
        public static string PREF_KEY_GUEST_APPER_COUNTUP = "PREF_KEY_GUEST_APPER_COUNTUP";
        public static string PREF_KEY_GAME_TIME = "PREF_KEY_GAME_TIME";
        public static string PREF_KEY_IS_GAME_CLEAR = "PREF_KEY_IS_GAME_CLEAR";
        public static string PREF_KEY_IS_REVEW = "PREF_KEY_IS_REVEW";
        public static string PREF_KEY_REVIEW_COUNT = "PREF_KEY_REVIEW_COUNT";
    }
}

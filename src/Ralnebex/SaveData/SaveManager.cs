/*
 * Keeps the player's game state in public fields and moves it to and from PlayerPrefs. Awake calls
 * Load, which reads every key when a save version exists or otherwise fills first-run defaults;
 * other code then reads and changes the fields directly. Save writes them back and flushes,
 * optionally collecting seat guests and balloons from named scene objects, and it runs on quit, on
 * pause, every 180 seconds through AutoSave, and on direct calls. Seat guests and balloons are not
 * held in fields but written and read on demand.
 */
using System;
using System.Collections.Generic;
using Ralnebex.Json.Entity;
using Ralnebex.SaveData.Entity;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Linq;
using Ralnebex.Json;

namespace Ralnebex.SaveData {
    public class SaveManager : SingletonMonoBehaviour<SaveManager> {
        /// <summary>
        /// Written on every save; Load only checks that the key exists, never its value.
        /// </summary>
        const int SAVE_VERSION = 1;
        /// <summary>
        /// Set for the length of Save, so a nested call made during saving returns without writing.
        /// </summary>
        private bool _isSaving;

        private float _autoSaveTime;
        private const int AUTO_SAVE_SPAN = 180; //3分ごとに自動セーブ

        // フィールド
        public bool IsSaveInited;
        public List<int> ReleasedFoodIds;
        /// <summary>
        /// The outer key is a character id from JsonManager.Characters; each inner dictionary is
        /// stored under its own prefixed key.
        /// </summary>
        public Dictionary<int, Dictionary<int, SaveData.Entity.Guchi>> Guchies;
        public Dictionary<int, SaveData.Entity.Guest> Guests;
        public SystemMenu SystemMenu;
        public int Money;
        public List<int> SeatGuestIds;
        public List<int> ServedFoodIds;
        public float ServedFoodsAvailableTime;
        public float GuestApperCountup;
        /// <summary>
        /// Whole-number timestamp from the last save, read back from PREF_KEY_GAME_TIME.
        /// </summary>
        public long Time = 0;
        public bool IsGameClear;
        public bool IsReview;
        public int ReviewCount;

        /// <summary>
        /// Adds the sell_price of each served food id from the food table; an id listed twice
        /// counts twice, and an empty list gives 0.
        /// </summary>
        public int ServedFoodsPrice {
            get {
                var foodsData = JsonManager.Instance.Foods;
                return ServedFoodIds.Sum(fid => foodsData[fid].sell_price);
            }
        }

        /// <summary>
        /// Loading here fills the fields when the object wakes, so components such as ReviewManager
        /// and the review window can read them from their Start.
        /// </summary>
        protected override void Awake() {
            _autoSaveTime = 0;
            Load();
        }

        /// <summary>
        /// Saves with scene data only when an object named GameManager exists, since that path
        /// looks up seat and balloon objects by name.
        /// </summary>
        void OnApplicationQuit() {
            Debug.Log("SaveManager::OnApplicationQuit");
            if (GameObject.Find("GameManager")) {
                Save(true);
            }
        }

        /// <summary>
        /// Only the move into pause saves; resuming with false does nothing.
        /// </summary>
        void OnApplicationPause(bool pauseStatus) {
            Debug.Log("SaveManager::OnApplicationPause pauseStatus=" + pauseStatus);
            if (pauseStatus && GameObject.Find("GameManager")) {
                Save(true);
            }
        }

        /// <summary>
        /// Writes every field to PlayerPrefs and flushes at the end; with isGameManager true it
        /// also stores the seated guests and balloons read from the scene.
        /// </summary>
        public void Save(bool isGameManager) {
            if (!_isSaving) {
                //ここから二重実行に注意
                Debug.Log("SaveManager: Save");

                _isSaving = true;
                PlayerPrefs.SetInt(SaveKey.PREF_KEY_SAVE_VERSION, SAVE_VERSION);
                // Booleans are stored as their ToString text, and Load reads them back with
                // bool.Parse.
                PlayerPrefs.SetString(SaveKey.PREF_KEY_IS_SAVE_INITED, IsSaveInited.ToString());

                PlayerPrefsUtility.SaveList(SaveKey.PREF_KEY_RELEASE_FOOD_IDS, ReleasedFoodIds);

                foreach (var kv in Guchies) {
                    PlayerPrefsUtility.SaveDict(SaveKey.PREF_KEY_RELEASE_GUCHI + kv.Key, kv.Value);
                }

                PlayerPrefsUtility.SaveDict(SaveKey.PREF_KEY_RELEASE_GUEST, Guests);

                PlayerPrefs.SetString(SaveKey.PREF_KEY_IS_BGM, SystemMenu.isBgmDisabled.ToString());
                PlayerPrefs.SetString(SaveKey.PREF_KEY_IS_SE, SystemMenu.isSeDisabled.ToString());
                PlayerPrefs.SetString(SaveKey.PREF_KEY_IS_NOTIFICATION, SystemMenu.isNotificationDisabled.ToString());
                PlayerPrefs.SetInt(SaveKey.PREF_KEY_MONEY, Money);

                PlayerPrefsUtility.SaveList(SaveKey.PREF_KEY_SEAT_GUEST_IDS, SeatGuestIds);
                if (isGameManager) {
                    // Left, center, right order matches the SeatGuestIds index order, so entry i
                    // of SeatGuestIds pairs with seats[i].
                    var seats = new List<GameObject>() {
                        GameObject.Find("GuestSeatLeft"),
                        GameObject.Find("GuestSeatCenter"),
                        GameObject.Find("GuestSeatRight"),
                    };
                    if (seats.Count > 0) {
                        var seatGuests = new List<GuestSeta>();
                        // Takes one GuestSeta per seat id from the Guest component on the matching
                        // seat object; there are three ids after ResetSeat.
                        for (var i = 0; i < SeatGuestIds.Count; ++i) {
                            var seat = seats[i];
                            var seta = seat.GetComponent<Guest>().GetGuestSeta();
                            seatGuests.Add(seta);
                        }
                        PlayerPrefsUtility.SaveList(SaveKey.PREF_KEY_SEAT_GUEST_SEATS, seatGuests);
                    }
                }
                if (isGameManager) {
                    var balloonLayer = GameObject.Find("BalloonLayer");
                    var balloons = new List<Entity.Balloon>();
                    // Each child of BalloonLayer yields one saved balloon, kept in child order.
                    for (int i = 0; i < balloonLayer.transform.childCount; i++) {
                        var child = balloonLayer.transform.GetChild(i);
                        var balloon = child.GetComponent<Balloon>().GetSaveData();
                        balloons.Add(balloon);
                    }
                    SaveBalloons(balloons);
                }

                PlayerPrefsUtility.SaveList(SaveKey.PREF_KEY_SERVED_FOOD_IDS, ServedFoodIds);
                PlayerPrefs.SetFloat(SaveKey.PREF_KEY_SERVED_FOODS_AVAILABLE_TIME, ServedFoodsAvailableTime);
                PlayerPrefs.SetFloat(SaveKey.PREF_KEY_GUEST_APPER_COUNTUP, GuestApperCountup);

                // The current time is stamped at every save; Load and LoadReturnFromPause parse it
                // back into Time.
                PlayerPrefs.SetString(SaveKey.PREF_KEY_GAME_TIME, Convert.ToString(Utility.GetCurrentDateTime()));
                PlayerPrefs.SetString(SaveKey.PREF_KEY_IS_GAME_CLEAR, IsGameClear.ToString());

                PlayerPrefs.SetString(SaveKey.PREF_KEY_IS_REVEW, IsReview.ToString());
                PlayerPrefs.SetInt(SaveKey.PREF_KEY_REVIEW_COUNT, ReviewCount);



                // Flushes all the keys set above, and the saving flag is cleared only after that.
                PlayerPrefs.Save();
                _isSaving = false;
                Debug.Log("セーブした");
            }
        }

        /// <summary>
        /// Called with frame time; once the sum reaches 180, for example 179.99 plus 0.02, the
        /// counter resets to 0, dropping the extra 0.01, and a full save runs.
        /// </summary>
        public void AutoSave(float deltaTime) {
            _autoSaveTime += deltaTime;
            if (_autoSaveTime >= AUTO_SAVE_SPAN) {
                _autoSaveTime = 0;
                Debug.Log("自動セーブを開始");
                Save(true);
                Debug.Log("自動セーブを終了");
            }
        }

        /// <summary>
        /// Persists only the two review values and flushes, so the review window can record a
        /// choice without a full save.
        /// </summary>
        public void SaveReview() {
            PlayerPrefs.SetString(SaveKey.PREF_KEY_IS_REVEW, IsReview.ToString());
            PlayerPrefs.SetInt(SaveKey.PREF_KEY_REVIEW_COUNT, ReviewCount);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Rebuilds Guchies from empty on each call, so only characters present in
        /// JsonManager.Characters are loaded.
        /// </summary>
        public void Load() {
            Guchies = new Dictionary<int, Dictionary<int, SaveData.Entity.Guchi>>();

            // With a saved version every value is read from its key; without one, the else branch
            // sets first-run defaults.
            if (PlayerPrefs.HasKey(SaveKey.PREF_KEY_SAVE_VERSION)) {
                IsSaveInited = bool.Parse(PlayerPrefs.GetString(SaveKey.PREF_KEY_IS_SAVE_INITED));
                ReleasedFoodIds = PlayerPrefsUtility.LoadList<int>(SaveKey.PREF_KEY_RELEASE_FOOD_IDS);

                var characters = JsonManager.Instance.Characters;
                foreach (var kv in characters) {
                    Guchies.Add(kv.Key, PlayerPrefsUtility.LoadDict<int, SaveData.Entity.Guchi>(SaveKey.PREF_KEY_RELEASE_GUCHI + kv.Key));
                }

                Guests = PlayerPrefsUtility.LoadDict<int, SaveData.Entity.Guest>(SaveKey.PREF_KEY_RELEASE_GUEST);

                SystemMenu.isBgmDisabled = bool.Parse(PlayerPrefs.GetString(SaveKey.PREF_KEY_IS_BGM));
                SystemMenu.isSeDisabled = bool.Parse(PlayerPrefs.GetString(SaveKey.PREF_KEY_IS_SE));
                SystemMenu.isNotificationDisabled = bool.Parse(PlayerPrefs.GetString(SaveKey.PREF_KEY_IS_NOTIFICATION));
                Money = PlayerPrefs.GetInt(SaveKey.PREF_KEY_MONEY);

                SeatGuestIds = PlayerPrefsUtility.LoadList<int>(SaveKey.PREF_KEY_SEAT_GUEST_IDS);
                ServedFoodIds = PlayerPrefsUtility.LoadList<int>(SaveKey.PREF_KEY_SERVED_FOOD_IDS);
                ServedFoodsAvailableTime = PlayerPrefs.GetFloat(SaveKey.PREF_KEY_SERVED_FOODS_AVAILABLE_TIME);
                GuestApperCountup = PlayerPrefs.GetFloat(SaveKey.PREF_KEY_GUEST_APPER_COUNTUP);
                Time = Convert.ToInt64(PlayerPrefs.GetString(SaveKey.PREF_KEY_GAME_TIME));
                IsGameClear = bool.Parse(PlayerPrefs.GetString(SaveKey.PREF_KEY_IS_GAME_CLEAR));

                IsReview = bool.Parse(PlayerPrefs.GetString(SaveKey.PREF_KEY_IS_REVEW));
                ReviewCount = PlayerPrefs.GetInt(SaveKey.PREF_KEY_REVIEW_COUNT);
            } else {
                IsSaveInited = false;
                ReleasedFoodIds = new List<int>();
                Guests = new Dictionary<int, SaveData.Entity.Guest>();
                ResetSeat();
                ServedFoodsAvailableTime = 0;
                ServedFoodIds = new List<int>();
                GuestApperCountup = 0;
                Time = 0;
                IsGameClear = false;

                IsReview = true;
                ReviewCount = 0;

                // Foods whose release_conditions is 0 or less start unlocked.
                var unlockedFoods = JsonManager.Instance.Foods.Where(f => f.Value.release_conditions <= 0);
                foreach (var kv in unlockedFoods) {
                    ReleasedFoodIds.Add(kv.Key);
                }
            }
        }

        /// <summary>
        /// 異常終了からの復帰
        /// </summary>
        public void LoadReturnFromPause() {
            // Refreshes only Time, and only when a saved timestamp exists.
            if (PlayerPrefs.HasKey(SaveKey.PREF_KEY_GAME_TIME))
                Time = Convert.ToInt64(PlayerPrefs.GetString(SaveKey.PREF_KEY_GAME_TIME));
        }

        public void SaveBalloons(List<Ralnebex.SaveData.Entity.Balloon> balloons) {
            PlayerPrefsUtility.SaveList(SaveKey.PREF_KEY_BALLOONS, balloons);
        }

        /// <summary>
        /// Reads the seat list written by Save or the debug methods; the list is not kept in a
        /// field.
        /// </summary>
        public List<GuestSeta> GetSaveSeatGuests() {
            return PlayerPrefsUtility.LoadList<GuestSeta>(SaveKey.PREF_KEY_SEAT_GUEST_SEATS);
        }

        public List<Ralnebex.SaveData.Entity.Balloon> GetSaveBalloons() {
            return PlayerPrefsUtility.LoadList<Ralnebex.SaveData.Entity.Balloon>(SaveKey.PREF_KEY_BALLOONS);
        }

        public void DeleteBalloons() {
            PlayerPrefs.DeleteKey(SaveKey.PREF_KEY_BALLOONS);
        }

        /// <summary>
        /// Three entries, one per seat, each set to GameDef.SEAT_EXIT.
        /// </summary>
        public void ResetSeat() {
            SeatGuestIds = new List<int> {
                GameDef.SEAT_EXIT,
                GameDef.SEAT_EXIT,
                GameDef.SEAT_EXIT,
            };
        }

        /// <summary>
        /// Sets up a new game in memory only: 10800 seconds (three hours) of served time and foods
        /// 1, 2 and 3. Nothing is written until a save runs.
        /// </summary>
        public void FirstLaunch() {
            IsSaveInited = true;
            ServedFoodsAvailableTime = 60 * 60 * 3; // おまけ用フードの3時間
            ServedFoodIds = new List<int> { 1, 2, 3, };
        }

        /// <summary>
        /// Stores a seat list with the guest in the middle of three slots and null on both sides;
        /// SeatGuestIds is not changed.
        /// </summary>
        public void DebugSaveGuestSeat(int guestId) {
            var seats = new List<GuestSeta>();
            seats.Add(null);
            seats.Add(DebugGetSeta(guestId));
            seats.Add(null);
            PlayerPrefsUtility.SaveList(SaveKey.PREF_KEY_SEAT_GUEST_SEATS, seats);
        }

        /// <summary>
        /// Keeps the stored list or starts from three nulls, replaces slot seatIndex, saves the
        /// list and mirrors the id into SeatGuestIds; seatIndex must fall within the list.
        /// </summary>
        public void DebugSaveGuestSeat(int guestId, int seatIndex) {
            List<GuestSeta> seats;
            if (PlayerPrefs.HasKey(SaveKey.PREF_KEY_SEAT_GUEST_SEATS)) {
                seats = PlayerPrefsUtility.LoadList<GuestSeta>(SaveKey.PREF_KEY_SEAT_GUEST_SEATS);
            } else {
                seats = new List<GuestSeta>();
                seats.Add(null);
                seats.Add(null);
                seats.Add(null);
            }
            seats[seatIndex] = DebugGetSeta(guestId);
            PlayerPrefsUtility.SaveList(SaveKey.PREF_KEY_SEAT_GUEST_SEATS, seats);
            SeatGuestIds[seatIndex] = guestId;
        }

        /// <summary>
        /// Builds a GuestSeta with fixed values; ExitEventGuchiId and FeelLv keep their class
        /// defaults.
        /// </summary>
        GuestSeta DebugGetSeta(int guestId) {
            return new GuestSeta {
                Id = guestId,
                Energy = 0,
                Pop = 20,
                Collection = 19,
                Charge = 100,
                WaitingTime = 60f,
                StayTime = 10800f,
                IsFirstGuchiPop = false,
            };
        }
    }
}

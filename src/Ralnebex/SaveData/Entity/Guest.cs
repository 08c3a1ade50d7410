/*
 * Holds per-guest save records: Guest keeps a catch count and three progress flags, stored by
 * guest id in SaveManager, and GuestSeta captures one seated guest's live values for storage in a
 * seat list.
 */
using System;
using Ralnebex.Json.Entity;


namespace Ralnebex.SaveData.Entity {
    [Serializable]
    public struct Guest {
        public int catchedCount;
        public bool isRead;
        public bool isCompleted;
        public bool isEventShown;

        /// <summary>
        /// Thresholds are checked from the top down, so 150 through 299 catches give LV3 and 49
        /// catches give LV1.
        /// </summary>
        public PopLevel GetRegularLevel() {
            if (catchedCount >= 300) {
                return PopLevel.LV4;
            } else if (catchedCount >= 150) {
                return PopLevel.LV3;
            } else if (catchedCount >= 50) {
                return PopLevel.LV2;
            } else {
                return PopLevel.LV1;
            }
        }

        /// <summary>
        /// Ignores the guest's fields and always returns 10800, which is three hours counted in
        /// seconds.
        /// </summary>
        public int GetStayTime() {
            return 3 * 60 * 60;
        }
    }

    [Serializable]
    public class GuestSeta {
        public int Id = -1;
        public int Energy;
        public int Pop;
        public int Collection;
        public int Charge;
        public float WaitingTime;
        public float StayTime;
        public bool IsFirstGuchiPop = true;
        public int ExitEventGuchiId = -1;
        public Json.Entity.PopLevel FeelLv = Json.Entity.PopLevel.LV1;
    }
}

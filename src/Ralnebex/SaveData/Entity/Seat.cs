/*
 * Mutable per-seat counters for a guest's charge, energy and pops, with the pop count turned into
 * a PopLevel.
 */
using Ralnebex.Json.Entity;

namespace Ralnebex.SaveData.Entity {
    public struct Seat {
        public int guestId;
        public int charge;
        public int energy;
        public int popCount;
        public float elapsedTime;
        public float intervalTime;

        public void AddCharge(int charge) {
            this.charge += charge;
        }

        public void IncrementPopCount() {
            ++popCount;
        }

        public void DecrementEnergy() {
            --energy;
        }

        /// <summary>
        /// Integer division steps the level every ten pops: 25 pops give 1 + 2 = 3, and 30 or more
        /// pops are clamped to 4 before the cast.
        /// </summary>
        public PopLevel GetPopLevel() {
            var raw = 1 + popCount / 10;
            var clamped = UnityEngine.Mathf.Min(raw, 4);
            return (PopLevel)clamped;
        }
    }
}

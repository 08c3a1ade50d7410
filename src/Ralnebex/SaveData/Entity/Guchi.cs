/*
 * Saved state for one guchi: a catch count and two read flags, kept as a struct, so each copy is
 * independent.
 */
using System;

namespace Ralnebex.SaveData.Entity {
    [Serializable]
    public struct Guchi {
        public int catchedCount;
        public bool isRead;
        public bool isReadOnDiary;
    }
}

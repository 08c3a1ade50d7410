/*
 * One balloon's saved state, marked Serializable so its public fields can be written out and read
 * back.
 */
using System;

namespace Ralnebex.SaveData.Entity {
    [Serializable]
    public class Balloon {
        public int guestId;
        public int guchiId;
        public int price;
        public float totalTime;
        public float posX;
        public float posY;
    }
}

/*
 * Menu switches stored as "disabled" flags, so the default false leaves each one switched on.
 */
namespace Ralnebex.SaveData.Entity {
    public struct SystemMenu {
        public bool isBgmDisabled;
        public bool isSeDisabled;
        public bool isNotificationDisabled;
    }
}

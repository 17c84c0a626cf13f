/*
 * Maps fixed setting and push-data keys to stable Guid ids, so each key always names the same
 * stored row.
 */
using System;

namespace BRIRIBEX.WEEDastic.Entities
{
    public static class WellknownKeysExtensionMethods
    {
        public static Guid ToEntityId(this WellknownSettings setting)
        {
            // The enum value fills the last twelve digits, so Language (value 3) gives
            // 00000000-0000-0000-0000-000000000003.
            return new Guid("00000000-0000-0000-0000-" + string.Format("{0:000000000000}", ((int)setting)));
        }

        public static Guid ToEntityId(this WellknownPushNotificationsDataKey key)
        {
            return new Guid("00000000-0000-0000-0000-" + string.Format("{0:000000000000}", ((int)key)));
        }
    }
}

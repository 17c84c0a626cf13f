using BRIRIBEX.WEEDastic.Testability;
using SQLite;
using System;

namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// Key/value entry for push notification data, with the Id derived from the key so each key
    /// maps to one fixed row.
    /// </summary>
    public class PushNotificationsData : EntityBase
    {
        [Obsolete("Constructor exists for deserialization purposes only.")]
        [ExcludeFromCodeCoverage(Justification = "Exists for deserialization purposes only.")]
        public PushNotificationsData()
        { }


        /// <summary>
        /// Unknown is refused because it does not name a real entry.
        /// </summary>
        public PushNotificationsData(WellknownPushNotificationsDataKey pushNotificationsDataKey, string value)
        {
            if (pushNotificationsDataKey == WellknownPushNotificationsDataKey.Unknown)
            {
                throw new InvalidOperationException("Cannot create " + pushNotificationsDataKey + " pushNotificationsDataKey.");
            }

            // Guid derived from the key, e.g. Token (3) becomes
            // 00000000-0000-0000-0000-000000000003.
            Id = pushNotificationsDataKey.ToEntityId();
            Value = value;
            DataKey = pushNotificationsDataKey;
        }

        public string Value { get; set; }
        public WellknownPushNotificationsDataKey DataKey { get; set; }

        /// <summary>
        /// Sets the value property to the string representation of the given <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">System.Enum type.</typeparam>
        /// <param name="value">The generic value that will be converted to a string.</param>
        public void SetValueFromEnumValue<T>(T value)
            where T : struct, IComparable, IFormattable
        {
            Value = value.ToString();
        }
    }
}

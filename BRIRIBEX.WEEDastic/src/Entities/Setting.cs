using BRIRIBEX.WEEDastic.Testability;
using System;

namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// Stored setting whose Id is derived from the WellknownSettings value, so each setting maps to
    /// one fixed row.
    /// </summary>
    public class Setting : EntityBase
    {
        [ExcludeFromCodeCoverage(Justification = "Exists for deserialization purposes only.")]
        [Obsolete("Constructor exists for deserialization purposes only.")]
        public Setting()
        {
        }

        public Setting(WellknownSettings setting, string value)
        {
            // Unknown is refused because it does not name a real setting.
            if (setting == WellknownSettings.Unknown)
            {
                throw new InvalidOperationException("Cannot create " + setting + " setting.");
            }

            Id = setting.ToEntityId();
            Value = value;
        }

        public string Value { get; set; }

        /// <summary>
        /// Converts value of setting to requested System.Enum.
        /// </summary>
        /// <typeparam name="T">System.Enum type.</typeparam>
        /// <returns>Setting value converted to requested type.</returns>
        public T GetValueAsEnumValue<T>()
            where T : struct, IComparable, IFormattable
        {
            return (T)Enum.Parse(typeof(T), Value);
        }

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

/*
 * Supplies the current local time behind an interface, so a different clock can be substituted.
 */
using System;

namespace BRIRIBEX.WEEDastic.Environment
{
    public class DateTimeProvider : IDateTimeProvider
    {
        public DateTime Now => DateTime.Now;
    }
}

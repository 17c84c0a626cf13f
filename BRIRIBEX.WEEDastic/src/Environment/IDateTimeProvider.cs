/*
 * Contract supplying the current time, so reads of the time can be replaced.
 */
using System;

namespace BRIRIBEX.WEEDastic.Environment
{
    public interface IDateTimeProvider
    {
        DateTime Now { get; }
    }
}

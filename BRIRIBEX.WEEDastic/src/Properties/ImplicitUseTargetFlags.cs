/*
 * Bit flags where Default equals Itself (1) and WithMembers is 3.
 */
using System;

namespace BRIRIBEX.WEEDastic.Properties
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }
}

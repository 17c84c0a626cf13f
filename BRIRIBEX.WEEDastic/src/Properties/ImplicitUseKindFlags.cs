using System;

namespace BRIRIBEX.WEEDastic.Properties
{
    /// <summary>
    /// Each member is a distinct bit so flags can be combined; new values must take the next free
    /// power of two.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, so its
        /// value is 1 | 2 | 4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        
        /// <summary>
        ///   Indicates that the marked symbol is used with unknown constructor signature.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }
}

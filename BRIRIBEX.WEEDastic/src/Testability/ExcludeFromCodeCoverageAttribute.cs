using System;

namespace BRIRIBEX.WEEDastic.Testability
{
    /// <summary>Excludes types and members from code coverage requirements.</summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Constructor |
                    AttributeTargets.Method | AttributeTargets.Property)]
    public class ExcludeFromCodeCoverageAttribute : Attribute
    {
        /// <summary>Why the member is excluded.</summary>
        public string Justification { get; set; }
    }
}

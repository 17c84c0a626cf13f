/*
 * Serializable PostSharp boundary aspect whose three settings, fixed when it is constructed,
 * decide what the callbacks trace. The parameterless constructor traces arguments, skips
 * non-public methods and leaves Category null, which means no prefix.
 */
using PostSharp.Aspects;
using PostSharp.Serialization;

namespace BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp
{
    [PSerializable]
    public partial class TraceAspectAttribute : OnMethodBoundaryAspect
    {
        /// <summary>
        /// Prepended as "Category: " to each trace line when not null or empty.
        /// </summary>
        public string Category { get; protected set; }

        public bool TraceMethodArgs { get; protected set; }

        public bool TraceNonPublicMethods { get; protected set; }


        public TraceAspectAttribute()
            : this(true, false)
        {
        }

        /// <summary>
        /// Chains to the full constructor with a null Category.
        /// </summary>
        public TraceAspectAttribute(bool traceMethodArgs, bool traceNonPublicMethods)
            : this(null, traceMethodArgs, traceNonPublicMethods)
        {
        }

        public TraceAspectAttribute(string category, bool traceMethodArgs, bool traceNonPublicMethods)
        {
            Category = category;
            TraceMethodArgs = traceMethodArgs;
            TraceNonPublicMethods = traceNonPublicMethods;
        }
    }
}

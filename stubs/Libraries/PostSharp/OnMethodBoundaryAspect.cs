// Stand-in for PostSharp (PostSharp.Aspects.OnMethodBoundaryAspect, MethodExecutionArgs, Arguments,
// PostSharp.Serialization.PSerializableAttribute). These are the aspect base classes only: there is
// no IL weaving here, so nothing calls the On* methods of an aspect applied as an attribute.
using System;
using System.Reflection;

namespace PostSharp.Aspects
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface |
                    AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Event,
        AllowMultiple = true, Inherited = false)]
    public abstract class OnMethodBoundaryAspect : Attribute
    {
        /// <summary>Whether an async or iterator method is traced through its state machine.</summary>
        public bool ApplyToStateMachine { get; set; } = true;

        public virtual void OnEntry(MethodExecutionArgs args)
        {
        }

        public virtual void OnSuccess(MethodExecutionArgs args)
        {
        }

        public virtual void OnException(MethodExecutionArgs args)
        {
        }
    }

    public class Arguments
    {
        private readonly object[] _values;

        public Arguments(params object[] values)
        {
            _values = values ?? Array.Empty<object>();
        }

        public object[] ToArray()
        {
            return (object[])_values.Clone();
        }
    }

    public class MethodExecutionArgs
    {
        public Arguments Arguments { get; set; }

        public MethodBase Method { get; set; }

        public Exception Exception { get; set; }
    }
}

namespace PostSharp.Serialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class PSerializableAttribute : Attribute
    {
    }
}

// Stand-in for PostSharp (PostSharp.Aspects.OnMethodBoundaryAspect, MethodExecutionArgs, Arguments,
// FlowBehavior, PostSharp.Serialization.PSerializableAttribute). These are the aspect base classes
// only: there is no IL weaving here, so nothing calls the On* methods of an aspect applied as an
// attribute; code that wants the tracing calls them itself with a MethodExecutionArgs.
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

        public virtual void OnExit(MethodExecutionArgs args)
        {
        }
    }

    public enum FlowBehavior
    {
        Default = 0,
        Continue = 1,
        RethrowException = 2,
        Return = 3,
        ThrowException = 4,
    }

    public class Arguments
    {
        private readonly object[] _values;

        public Arguments(params object[] values)
        {
            _values = values ?? Array.Empty<object>();
        }

        public int Count => _values.Length;

        public object this[int index]
        {
            get => _values[index];
            set => _values[index] = value;
        }

        public object[] ToArray()
        {
            return (object[])_values.Clone();
        }
    }

    public class MethodExecutionArgs
    {
        public MethodExecutionArgs(object instance, Arguments arguments)
        {
            Instance = instance;
            Arguments = arguments ?? new Arguments();
        }

        public object Instance { get; set; }

        public Arguments Arguments { get; }

        public MethodBase Method { get; set; }

        public object ReturnValue { get; set; }

        public Exception Exception { get; set; }

        public FlowBehavior FlowBehavior { get; set; }
    }
}

namespace PostSharp.Serialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class PSerializableAttribute : Attribute
    {
    }
}

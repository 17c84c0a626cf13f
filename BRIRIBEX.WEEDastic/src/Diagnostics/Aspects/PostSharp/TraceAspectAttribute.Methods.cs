/*
 * Writes a trace line when a woven method is entered, returns normally or throws. Each sealed
 * PostSharp override reads the method's visibility, declaring type name and name (plus argument
 * values or the exception) from MethodExecutionArgs and passes them to a protected Do* method.
 * That method returns early for non-public methods unless TraceNonPublicMethods is set, and builds
 * the text on a builder from GetMessageBuilder. It then hands the text to a virtual DoTrace* hook,
 * which writes it with a "Category: " prefix when Category is non-empty. Entry and success are
 * written as information, exceptions as errors.
 */
using System;
using System.Diagnostics;
using System.Text;
using PostSharp.Aspects;

namespace BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp
{
    public partial class TraceAspectAttribute
    {
        [DebuggerStepThrough]
        public sealed override void OnEntry(MethodExecutionArgs eventArgs)
        {
            base.OnEntry(eventArgs);

            if (eventArgs == null)
                throw new ArgumentNullException("eventArgs", "Event args must not be NULL.");

            // The values are pulled out here so the Do* method works on plain values and can be
            // called without MethodExecutionArgs.
            DoOnEntry(
                eventArgs.Method.IsPublic,
                eventArgs.Method.DeclaringType.Name,
                eventArgs.Method.Name,
                eventArgs.Arguments.ToArray(),
                eventArgs.Method.GetParameters()
                );
        }

        /// <summary>
        /// Example output: "Entering Foo.Bar with args x='5', y='NULL'...".
        /// </summary>
        [DebuggerStepThrough]
        protected void DoOnEntry(bool isPublicMethod, string declaringTypeName, string methodName, object[] args, System.Reflection.ParameterInfo[] methodArgs)
        {
            // The same visibility filter opens DoOnSuccess and DoOnException, so a filtered method
            // produces none of its three messages.
            if (!isPublicMethod && !TraceNonPublicMethods)
                return;

            var message = GetMessageBuilder("Entering", declaringTypeName, methodName);

            // With no arguments or TraceMethodArgs off, only "Entering Type.Method..." is written.
            if (TraceMethodArgs && args != null && args.Length > 0)
            {
                message.Append(" with args ");
                // args and methodArgs are matched by index, so methodArgs must have at least as
                // many entries as args.
                for (var i = 0; i < args.Length; i++)
                {
                    // A null argument is written as the text NULL inside quotes.
                    var arg = args[i] ?? "NULL";
                    message.Append(methodArgs[i].Name).Append("=");
                    if (arg is System.Collections.ICollection)
                    {
                        var argCol = (System.Collections.ICollection)arg;
                        // A collection is written as its ToString() text followed by its count; a
                        // list named items holding three elements gives items='<its ToString()> (3
                        // objects)'.
                        message.Append("'").Append(arg).Append(" (").Append(argCol.Count + " objects").Append(")'");
                    }
                    else
                        message.Append("'").Append(arg).Append("'");
                    // No separator follows the last argument.
                    if (i < args.Length - 1)
                        message.Append(", ");
                }

            }

            message.Append("...");

            DoTraceOnEntry(message);
        }

        [DebuggerStepThrough]
        protected virtual void DoTraceOnEntry(StringBuilder builder)
        {
            // Null and empty Category are treated the same way: no prefix.
            if (string.IsNullOrEmpty(Category))
                Trace.TraceInformation(builder.ToString());
            else
                Trace.TraceInformation(Category + ": " + builder.ToString());
        }


        [DebuggerStepThrough]
        public sealed override void OnSuccess(MethodExecutionArgs eventArgs)
        {
            base.OnSuccess(eventArgs);

            if (eventArgs == null)
                throw new ArgumentNullException("eventArgs", "Event args must not be NULL.");

            // Only the method identity is passed; the return value is not traced.
            DoOnSuccess(
                eventArgs.Method.IsPublic,
                eventArgs.Method.DeclaringType.Name,
                eventArgs.Method.Name
                );
        }

        [DebuggerStepThrough]
        protected void DoOnSuccess(bool isPublicMethod, string declaringTypeName, string methodName)
        {
            if (!isPublicMethod && !TraceNonPublicMethods)
                return;

            // Example: "OK. Leaving Foo.Bar...".
            var message = GetMessageBuilder("OK. Leaving", declaringTypeName, methodName);
            message.Append("...");

            DoTraceOnSuccess(message);
        }

        [DebuggerStepThrough]
        protected virtual void DoTraceOnSuccess(StringBuilder builder)
        {
            if (string.IsNullOrEmpty(Category))
                Trace.TraceInformation(builder.ToString());
            else
                Trace.TraceInformation(Category + ": " + builder.ToString());
        }


        [DebuggerStepThrough]
        public sealed override void OnException(MethodExecutionArgs eventArgs)
        {
            base.OnException(eventArgs);

            if (eventArgs == null)
                throw new ArgumentNullException("eventArgs", "Event args must not be NULL.");

            DoOnException(
                eventArgs.Method.IsPublic,
                eventArgs.Method.DeclaringType.Name,
                eventArgs.Method.Name,
                eventArgs.Exception
                );
        }

        [DebuggerStepThrough]
        protected void DoOnException(bool isPublicMethod, string declaringTypeName, string methodName, Exception exception)
        {
            if (!isPublicMethod && !TraceNonPublicMethods)
                return;

            var message = GetMessageBuilder("FAILED. Exiting", declaringTypeName, methodName);
            // The full exception ToString() is appended, so the stack trace and inner exceptions
            // end up in the error line.
            message.AppendFormat(". Reason: {0}", exception == null ? "<NULL>" : exception.ToString());

            DoTraceOnException(message);
        }

        [DebuggerStepThrough]
        protected virtual void DoTraceOnException(StringBuilder builder)
        {
            // Failures go to TraceError, unlike the entry and success hooks, which use
            // TraceInformation.
            if (string.IsNullOrEmpty(Category))
                Trace.TraceError(builder.ToString());
            else
                Trace.TraceError(Category + ": " + builder.ToString());
        }

        [DebuggerStepThrough]
        private static StringBuilder GetMessageBuilder(string step, string declaringTypeName, string methodName)
        {
            var message = new StringBuilder();
            // Every message starts as "step Type.Method" using the type's short name without its
            // namespace, e.g. "Entering Foo.Bar".
            message.AppendFormat("{0} {1}.{2}", step, declaringTypeName, methodName);
            return message;
        }
    }
}

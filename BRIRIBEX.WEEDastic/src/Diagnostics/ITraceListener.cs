/*
 * Contract for writing information, error and warning traces, each either as a plain message or as
 * a format string with arguments.
 */
namespace BRIRIBEX.WEEDastic.Diagnostics
{
    public interface ITraceListener
    {
        void TraceInformation(string message);

        void TraceInformation(string format, params object[] args);

        void TraceError(string message);

        void TraceError(string format, params object[] args);

        void TraceWarning(string message);

        void TraceWarning(string format, params object[] args);
    }
}

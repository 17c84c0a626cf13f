// Stand-in for MvvmCross 5 (MvvmCross.Platform.Exceptions): the framework's exception type.
using System;

namespace MvvmCross.Platform.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException(string message) : base(message)
        {
        }

        public MvxException(Exception innerException, string message) : base(message, innerException)
        {
        }
    }
}

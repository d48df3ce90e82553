// Stand-in for the maker's HongJuZi.Exceptions: a failed check with its message.
using System;

namespace HongJuZi.Exceptions
{
    public class HVerifyException : Exception
    {
        public HVerifyException(string message) : base(message)
        {
        }
    }
}

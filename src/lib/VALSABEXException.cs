/*
 * An exception that carries a boolean result flag together with an optional message.
 */
using System;

namespace BelleRel.lib
{
    class VALSABEXException : Exception
    {
        public bool Result;
        public VALSABEXException(bool rs): base(null)
        {
            Result = rs;
        }
        public VALSABEXException(bool rs,string message) : base(message)
        {
            Result = rs;
        }
    }
}

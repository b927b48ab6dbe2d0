/*
 * Snapshots an exception's type name, message and full ToString text, recursing through the
 * inner-exception chain so each level becomes its own ExceptionInfo.
 */
using System;

namespace Evrania.Services.Common
{
    [Serializable]
    public class ExceptionInfo
    {
        readonly string _toString;
        public readonly string TypeName;
        public readonly string Message;
        public readonly ExceptionInfo InnerException;

        public ExceptionInfo(Exception ex)
        {
            Message = ex.Message;
            TypeName = ex.GetType().Name;
            // Recursion stops at the first null inner exception.
            InnerException = ex.InnerException == null ? null : new ExceptionInfo(ex.InnerException);
            _toString = ex.ToString();
        }

        public override string ToString()
        {
            return _toString;
        }
    }
}

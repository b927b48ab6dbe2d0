/*
 * Classifies exceptions. IsFatal picks out stack-overflow, out-of-memory and thread-abort
 * exceptions. IsSerializable checks that an exception and every inner one can be serialized and
 * rebuilt.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;

namespace Evrania.Services.Common
{
    public static class ExceptionUtils
    {
        static readonly Type[] DeserializationContructorArgumentTypes = {typeof(SerializationInfo), typeof(StreamingContext)};

        public static bool IsFatal(Exception ex)
        {
            return ex is StackOverflowException || ex is OutOfMemoryException || ex is ThreadAbortException;
        }

        public static bool IsSerializable(Exception ex)
        {
            // A null inner exception ends the recursion as serializable.
            if (ex == null)
                return true;
            if (!ex.GetType().IsSerializable)
                return false;
            if (!IsSerializable(ex.InnerException))
                return false;
            // Any visibility is accepted for the (SerializationInfo, StreamingContext)
            // constructor, which deserialization uses to rebuild the object.
            if (null == ex.GetType().GetConstructor(
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                CallingConventions.Any, DeserializationContructorArgumentTypes, null))
                return false;
            return true;
        }
    }
}

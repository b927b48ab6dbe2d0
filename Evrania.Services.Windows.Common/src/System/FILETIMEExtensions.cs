/*
 * Joins the two 32-bit halves of a Win32 FILETIME into one 64-bit count, with the high half
 * shifted left 32 and the low half read unsigned, then turns that count into a local or UTC
 * DateTime.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace System
{
    public static class FILETIMEExtensions
    {
        public static Int64 ToInt64(this FILETIME instance)
        {
            return (((Int64)instance.dwHighDateTime) << 32) + (uint)instance.dwLowDateTime;
        }

        public static DateTime ToDateTime(this FILETIME instance)
        {
            return DateTime.FromFileTime(instance.ToInt64());
        }

        public static DateTime ToDateTimeUtc(this FILETIME instance)
        {
            return DateTime.FromFileTimeUtc(instance.ToInt64());
        }
    }
}

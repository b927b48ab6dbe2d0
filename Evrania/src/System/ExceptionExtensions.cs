/*
 * Exposes ExceptionUtils's fatal and serializability checks as extension methods, in the System
 * namespace so they need no extra using directive.
 */
namespace System
{
    public static class ExceptionExtensions
    {
        public static bool IsFatal(this Exception instance)
        {
            return Evrania.Services.Common.ExceptionUtils.IsFatal(instance);
        }

        public static bool IsSerializable(this Exception instance)
        {
            return Evrania.Services.Common.ExceptionUtils.IsSerializable(instance);
        }
    }
}

/*
 * Provides one shared en-US culture that does not depend on the current thread's culture.
 */
using System.Globalization;

namespace Evrania.Services.Windows.Model
{
    internal static class FixedCulture
    {
        public static readonly CultureInfo EnUs = new CultureInfo("en-US");
    }
}

using System;
using System.Globalization;

namespace Evrania.Logging.Application
{
    /// <summary>
    /// Formats log line arguments: culture-invariant, and a null argument is written as "null".
    /// </summary>
    internal class LogStringFormatProvider : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg == null)
                return "null";
            var formattable = arg as IFormattable;
            return formattable != null ? formattable.ToString(format, CultureInfo.InvariantCulture) : arg.ToString();
        }
    }
}

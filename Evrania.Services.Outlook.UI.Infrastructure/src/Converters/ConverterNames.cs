/*
 * Two option enums: DateConversionStyle picks among eight named date formats and
 * FileSizeConverterIconSize between small and large icons; Default and Small are zero, the values
 * an unset field takes.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    #region Enumerations

    #region public enum DateConversionStyle

    public enum DateConversionStyle
    {
        Default,
        Contextual,
        ContextualTerse,
        DatePicker,
        ShortDate,
        ShortDateTime,
        FullDateLong,
        ShortDateShortTime
    }

    #endregion

    #region public enum FileSizeConverterIconSize

    public enum FileSizeConverterIconSize
    {
        Small,
        Large
    }

    #endregion

    #endregion
}

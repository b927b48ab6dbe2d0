/*
 * Flags that decide whether, and when, ExchangeStatus queries the Exchange connection mode.
 */
namespace Evrania.Services.Outlook.Framework
{
    public class ExchangeValidationOptions
    {
        public bool OutlookStartupCompleted { get; set; }
        public bool CloudConnectionStatus { get; set; }
        public bool DisableValidation { get; set; }
    }
}

/*
 * Defines a three-level search sensitivity and a choice between subject and body fields.
 */
namespace Evrania.Services.Outlook.SmartCompose
{
    public enum SearchSensitivityLevel
    {
        Low = 0,
        Medium = 1,
        High = 2
    }

    public enum ActiveMailReaderField
    {
        Subject,
        Body
    }
}

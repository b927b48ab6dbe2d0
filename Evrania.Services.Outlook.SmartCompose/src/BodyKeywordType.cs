/*
 * Keyword kinds: plain text, subject, or an attachment or file kind, each with a fixed numeric
 * value.
 */
using Evrania.Services.Outlook.SmartCompose.Extensions;

namespace Evrania.Services.Outlook.SmartCompose
{
    public enum BodyKeywordType
    {
        Text = 0,
        Attach = 1,
        File = 2,
        Document = 3,
        Image = 4,
        Spreadsheet = 5,
        Presentation = 6,
        Zip = 7,
        TextFile = 8,
        Subject = 9
    }
}

/*
 * Which of the row layouts a suggestion item shows.
 */
namespace Evrania.Services.Outlook.SmartCompose.Controls
{
    public enum SuggestionItemType
    {
        Header,
        Email,
        Attachment,
        PictureBox
    }
}

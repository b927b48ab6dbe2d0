/*
 * Fields documents can be sorted by, numbered from 1.
 */
namespace Evrania.Services.Outlook.SmartCompose.Models
{
    public enum DocumentSortField
    {
        Name = 1,
        Size,
        MimeType
    }
}

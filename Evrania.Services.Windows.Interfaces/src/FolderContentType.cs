/*
 * Lists the kinds of item a folder can hold.
 */
namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum FolderContentType
    {
        Message,
        Calendar,
        Contact,
        Task,
        Journal,
        Note
    }
}


/*
 * Holds three search update kinds: Execute as 0, Save as 1 and Delete as 2.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public enum SearchUpdateNames
    {
        Execute,
        Save,
        Delete
    }
}

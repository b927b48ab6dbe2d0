/*
 * Holds the data item that a message details context refers to.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IMessageDetailsContext
    {
        IDataItemViewModel Item { get; set; }
    }
}

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The item whose details a view shows.
    /// </summary>
    public class MessageDetailsContext : IMessageDetailsContext
    {
        public IDataItemViewModel Item { get; set; }
    }
}

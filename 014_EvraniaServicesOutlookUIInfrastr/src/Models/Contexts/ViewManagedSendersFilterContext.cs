namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The filter over the managed senders lists.
    /// </summary>
    public class ViewManagedSendersFilterContext : FilterContext
    {
    }
}

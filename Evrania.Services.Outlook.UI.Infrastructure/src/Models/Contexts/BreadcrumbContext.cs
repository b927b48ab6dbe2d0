namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The title shown over the list.
    /// </summary>
    public class BreadcrumbContext : IBreadcrumbContext
    {
        public string Title { get; set; }
    }
}

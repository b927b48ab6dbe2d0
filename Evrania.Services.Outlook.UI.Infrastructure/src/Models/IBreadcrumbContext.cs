/*
 * Carries a single settable title string for the breadcrumb slot of IContext.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IBreadcrumbContext
    {
        string Title { get; set; }
    }
}

/*
 * Groups the slices of UI state for one request into one object: request id, data category,
 * search, filter, archive folder, breadcrumb, help, environment and analytics. Every slice is
 * settable, so a caller can replace one without rebuilding the rest.
 */
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IContext
    {
        #region Public Properties

        IRequestContext Request { get; set; }

        DataContainerCategoryNames Category { get; set; }

        ISearchContext Search { get; set; }

        IFilterContext Filter { get; set; }

        IArchiveFolderContext ArchiveFolder { get; set; }

        IBreadcrumbContext Breadcrumb { get; set; }

        IHelpContext Help { get; set; }

        IEnvironmentContext Environment { get; set; }

        AnalyticsData Analytics { get; set; }

        #endregion
    }
}

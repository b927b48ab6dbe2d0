using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// What the data container shows: the category with its search, filter, archive folder, breadcrumb, help and
    /// analytics parts. A new context has its own request id holder and environment flags, which the services set.
    /// </summary>
    public class Context : IContext
    {
        public Context()
        {
            Request = new RequestContext();
            Environment = new EnvironmentContext();
        }

        public IRequestContext Request { get; set; }

        public DataContainerCategoryNames Category { get; set; }

        public ISearchContext Search { get; set; }

        public IFilterContext Filter { get; set; }

        public IArchiveFolderContext ArchiveFolder { get; set; }

        public IBreadcrumbContext Breadcrumb { get; set; }

        public IHelpContext Help { get; set; }

        public IEnvironmentContext Environment { get; set; }

        public AnalyticsData Analytics { get; set; }
    }
}

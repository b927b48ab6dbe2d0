using System;
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    /// <summary>
    /// Export attribute that marks class as segment view.
    /// </summary>
    [ MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewExportAttribute : ExportAttribute, IViewRegionRegistration
    {
        /// <summary>
        /// With no name, MEF uses the contract name derived from object, and ViewName returns null.
        /// </summary>
        public ViewExportAttribute()
            : base(typeof(object))
        {
        }

        /// <summary>
        /// The enum member's name becomes the MEF contract name, which ViewName exposes.
        /// </summary>
        public ViewExportAttribute(ViewNames viewName)
            : base(viewName.ToString(), typeof(object))
        {
        }

        /// <summary>
        /// View name to be registered with region.
        /// </summary>
        public string ViewName
        {
            get { return ContractName; }
        }

        /// <summary>
        /// Region name to be used for view registration.
        /// </summary>
        public string RegionName { get; set; }
    }
}

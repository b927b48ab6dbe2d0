/*
 * Region name constants for Prism regions, from navigation and header through to the alert and
 * Outlook regions; each value equals its member name.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure
{
    #region Classes

    #region public static class RegionNames

    public static class RegionNames
    {
        #region Constants

        /// <summary>
        /// These are const, so the string is inlined where used; a region looked up by name must be
        /// registered under exactly this text.
        /// </summary>
        public const string NavigationRegion = "NavigationRegion";
        public const string HeaderRegion = "HeaderRegion";
        public const string BrandingRegion = "BrandingRegion";
        public const string ActiveProfileRegion = "ActiveProfileRegion";
        public const string SlidingPanelManagerRegion = "SlidingPanelManagerRegion";
        public const string ContentRegion = "ContentRegion";
        public const string DataContainerRegion = "DataContainerRegion";
        /// <summary>
        /// This constant and the next differ only in Column versus Stack.
        /// </summary>
        public const string MessageContainerColumnSearchDataRegion =
            "MessageContainerColumnSearchDataRegion";

        public const string MessageContainerStackSearchDataRegion =
            "MessageContainerStackSearchDataRegion";

        public const string ExternalRegion = "ExternalRegion";
        public const string AlertRegion = "AlertRegion";
        public const string OutlookRegion = "OutlookRegion";

        #endregion
    }

    #endregion

    #endregion
}

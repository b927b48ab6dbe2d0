namespace Evrania.Services.Outlook.Extension.Banners
{
    /// <summary>
    /// Contains banner view types.
    /// </summary>
    public enum BannerView
    {
        /// <summary>
        /// Instructs to apply banners to Outlook Inspector.
        /// </summary>
        OutlookInspector,

        /// <summary>
        /// Instructs to apply banners to WPF Shell Message Preview.
        /// </summary>
        WpfShellMessagePreview,

        /// <summary>
        /// Instructs to apply banners to all message views.
        /// </summary>
        AllViews
    }
}

/*
 * String keys for branding resources: the application name, two company logos, disclaimer texts,
 * blend colours, four base colours and named variants of them. Every value equals its member name,
 * unlike ExternalBrandingNames, where the same member names map to upper snake case keys.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure
{
    #region Classes

    #region public static class InternalBrandingNames

    public static class InternalBrandingNames
    {
        #region Constants

        /// <summary>
        /// Constants are inlined at compile time, so a changed value reaches other assemblies only
        /// once they are rebuilt.
        /// </summary>
        public const string ApplicationName = "ApplicationName";
        /// <summary>
        /// Expanded and collapsed company logos are two distinct keys.
        /// </summary>
        public const string ExpandedCompanyLogo = "ExpandedCompanyLogo";
        public const string CollapsedCompanyLogo = "CollapsedCompanyLogo";
        public const string DisclaimerTitle = "DisclaimerTitle";
        public const string DisclaimerBody = "DisclaimerBody";
        /// <summary>
        /// Blend colours come in dark and light pairs for background, foreground and highlight, six
        /// keys in all.
        /// </summary>
        public const string BackgroundDarkBlendColor = "BackgroundDarkBlendColor";
        public const string BackgroundLightBlendColor = "BackgroundLightBlendColor";
        public const string ForegroundDarkBlendColor = "ForegroundDarkBlendColor";
        public const string ForegroundLightBlendColor = "ForegroundLightBlendColor";
        public const string HighlightDarkBlendColor = "HighlightDarkBlendColor";
        public const string HighlightLightBlendColor = "HighlightLightBlendColor";
        /// <summary>
        /// BrandColor and HighlightColor also exist in ExternalBrandingNames, there as BRAND_COLOUR
        /// and HIGHLIGHT_COLOUR.
        /// </summary>
        public const string BrandColor = "BrandColor";
        public const string BackgroundColor = "BackgroundColor";
        public const string ForegroundColor = "ForegroundColor";
        public const string HighlightColor = "HighlightColor";
        /// <summary>
        /// Variant keys carry their base colour name as a prefix, so BackgroundColor20Lighter
        /// belongs to BackgroundColor.
        /// </summary>
        public const string BackgroundColor20Lighter = "BackgroundColor20Lighter";
        public const string BackgroundColor70Lighter = "BackgroundColor70Lighter";
        public const string BackgroundColor10Darker = "BackgroundColor10Darker";
        public const string BackgroundColor16Darker = "BackgroundColor16Darker";
        public const string BackgroundColor18Darker = "BackgroundColor18Darker";
        public const string BackgroundColor26Darker = "BackgroundColor26Darker";
        public const string ForegroundColor15 = "ForegroundColor15";
        public const string ForegroundColor25 = "ForegroundColor25";
        public const string ForegroundColor40 = "ForegroundColor40";
        public const string ForegroundColor70 = "ForegroundColor70";
        public const string ForegroundColor20Darker = "ForegroundColor20Darker";
        public const string ForegroundColor40Darker = "ForegroundColor40Darker";
        public const string ForegroundColor60Darker = "ForegroundColor60Darker";
        /// <summary>
        /// This key combines two base colour names, ForegroundColor and HighlightColor.
        /// </summary>
        public const string ForegroundColor16HighlightColor = "ForegroundColor16HighlightColor";
        /// <summary>
        /// Highlight variants: six Lighter keys followed by two Darker ones.
        /// </summary>
        public const string HighlightColor8Lighter = "HighlightColor8Lighter";
        public const string HighlightColor10Lighter = "HighlightColor10Lighter";
        public const string HighlightColor16Lighter = "HighlightColor16Lighter";
        public const string HighlightColor20Lighter = "HighlightColor20Lighter";
        public const string HighlightColor24Lighter = "HighlightColor24Lighter";
        public const string HighlightColor50Lighter = "HighlightColor50Lighter";
        public const string HighlightColor16Darker = "HighlightColor16Darker";
        public const string HighlightColor20Darker = "HighlightColor20Darker";

        #endregion
    }

    #endregion

    #endregion
}

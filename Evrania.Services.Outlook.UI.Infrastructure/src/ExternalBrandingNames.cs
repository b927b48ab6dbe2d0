/*
 * String keys for branding values, in upper snake case and different from InternalBrandingNames:
 * DisclaimerTitle is MPP_DISCLAIMER_TITLE here but DisclaimerTitle there.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure
{
    #region Classes

    #region public static class ExternalBrandingNames

    public static class ExternalBrandingNames
    {
        #region Constants

        /// <summary>
        /// These are const, so their text is copied into each assembly that uses them; a changed
        /// value reaches those assemblies only when they are rebuilt.
        /// </summary>
        public const string CompanyDisplayName = "COMPANY_DISPLAY_NAME";
        public const string DisclaimerTitle = "MPP_DISCLAIMER_TITLE";
        public const string DisclaimerBody = "MPP_DISCLAIMER_BODY";
        public const string MainPageLogo = "MPP_MAINPAGE_LOGO_ID";
        public const string BrandColor = "BRAND_COLOUR";
        public const string MenuBackColor = "MENU_BACK_COLOUR";
        public const string MenuTextColor = "MENU_TEXT_COLOUR";
        public const string HighlightColor = "HIGHLIGHT_COLOUR";
        public const string MainPageIcon = "MOBILEICON_LOGO_ID";

        #endregion
    }

    #endregion

    #endregion
}

/*
 * Four branding states; Default is zero and so the value an unset field holds.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure
{
    #region Enumerations

    #region public enum BrandingStates

    public enum BrandingStates
    {
        Default,
        Branded,
        White,
        Blue,
    }

    #endregion

    #endregion
}

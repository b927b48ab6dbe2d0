/*
 * Common rule shape: a key, a description, an enabled switch and a nullable IsValidated that can
 * hold null besides true or false.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    #region Interface

    #region public interface ISecureStringRule

    public interface ISecureStringRule
    {
        #region Properties

        string Key { get; }

        string Description { get; }

        bool IsEnabled { get; set; }

        bool? IsValidated { get; set; }

        #endregion
    }

    #endregion

    #endregion
}

/*
 * Holds the online help aspect id that IContext.Help carries.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using Evrania.Services.Outlook.Extension.Help;

    public interface IHelpContext
    {
        #region Public Properties

        OnlineHelpAspectId Id { get; set; }      

        #endregion
    }
}

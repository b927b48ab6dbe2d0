namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    /// <summary>
    /// Two independent flags; bool defaults to false, so an unset context reads as neither Reset
    /// nor Compose.
    /// </summary>
    public interface IEnvironmentContext
    {
        #region Public Properties

        bool Reset { get; set; }

        bool Compose { get; set; }

        #endregion
    }

    #endregion
}

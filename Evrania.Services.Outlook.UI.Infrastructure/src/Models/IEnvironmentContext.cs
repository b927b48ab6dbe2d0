namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    /// <summary>
    /// Two independent flags; a new EnvironmentContext reads as both Reset and Compose.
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

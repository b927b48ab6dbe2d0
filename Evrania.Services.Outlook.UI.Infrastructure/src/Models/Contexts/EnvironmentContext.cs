namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// How the next list load runs: Reset starts from the first page, Compose puts the list layout in the data
    /// container. A new context does both; once its layout is composed, and for a search or filter inside the open
    /// layout, Compose is cleared.
    /// </summary>
    public class EnvironmentContext : IEnvironmentContext
    {
        public bool Reset { get; set; } = true;

        public bool Compose { get; set; } = true;
    }
}

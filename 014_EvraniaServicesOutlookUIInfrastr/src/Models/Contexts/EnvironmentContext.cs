namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// How the next list load runs: Reset starts from the first page, Compose puts the list layout in the data
    /// container. A new context does both; a search inside the open layout clears Compose.
    /// </summary>
    public class EnvironmentContext : IEnvironmentContext
    {
        public bool Reset { get; set; } = true;

        public bool Compose { get; set; } = true;
    }
}

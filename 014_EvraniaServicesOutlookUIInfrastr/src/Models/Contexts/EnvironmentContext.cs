namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// How the next list load runs: Reset starts from the first page, Compose keeps the search composer open.
    /// </summary>
    public class EnvironmentContext : IEnvironmentContext
    {
        public bool Reset { get; set; }

        public bool Compose { get; set; }
    }
}

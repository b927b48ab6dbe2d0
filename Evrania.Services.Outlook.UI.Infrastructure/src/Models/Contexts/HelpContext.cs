namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using Evrania.Services.Outlook.Extension.Help;

    /// <summary>
    /// The help topic that belongs to what is on screen.
    /// </summary>
    public class HelpContext : IHelpContext
    {
        public OnlineHelpAspectId Id { get; set; }
    }
}

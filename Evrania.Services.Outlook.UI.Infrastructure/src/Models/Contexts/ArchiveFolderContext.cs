namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The archive folder a list shows, and whether it lists the live or the full folder.
    /// </summary>
    public class ArchiveFolderContext : IArchiveFolderContext
    {
        public string Id { get; set; }

        public ArchiveFolderAspectNames ListAspect { get; set; }
    }
}

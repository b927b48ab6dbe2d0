/*
 * Pairs an archive folder Id with the ArchiveFolderAspectNames aspect used to list it; both are
 * settable.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Interfaces

    #region public interface IArchiveFolderContext

    public interface IArchiveFolderContext
    {
        #region Properties

        string Id { get; set; }
        ArchiveFolderAspectNames ListAspect { get; set; }

        #endregion
    }

    #endregion

    #endregion
}

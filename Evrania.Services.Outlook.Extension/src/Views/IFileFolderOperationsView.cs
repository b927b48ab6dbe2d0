namespace Evrania.Services.Outlook.Extension.Views
{
    /// <summary>
    /// Asks the user where to save: a file (<see cref="FileOperationsView"/>) or a folder
    /// (<see cref="FolderOperationsView"/>). Returns null when the user cancels.
    /// </summary>
    public interface IFileFolderOperationsView
    {
        string ChooseTargetPath(string fileName, string initialDirectory);
    }

    /// <summary>
    /// Told after each attachment of a batch: how many there are, which one (from zero) and whether it was saved.
    /// Returning false stops the batch.
    /// </summary>
    public delegate bool SaveAttachmentProgress(int total, int position, bool success);
}

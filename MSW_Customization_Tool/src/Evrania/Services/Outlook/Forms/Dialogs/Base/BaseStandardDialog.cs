namespace Evrania.Services.Outlook.Forms.Dialogs.Base {
    /// <summary>
    /// The dialog the tool's windows derive from: a BaseDialog, with its busy overlay and
    /// background task handling.
    /// </summary>
    public class BaseStandardDialog : BaseDialog {
    }
}

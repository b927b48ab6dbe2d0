/*
 * Actions a suggestion's context menu can ask the host to perform.
 */
namespace Evrania.Services.Outlook.SmartCompose.Controls
{
    public enum ContextMenuAction
    {
        Attach,
        Insert,
        Save,
        Open,
        PopulateRecipientFields,
        PopulateBodyField
    }
}

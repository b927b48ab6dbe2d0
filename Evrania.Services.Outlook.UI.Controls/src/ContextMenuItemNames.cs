namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Identifies the action of a <see cref="ContextMenuItem"/>. The menu builders name the same two actions
    /// in several ways, so the other names are aliases.
    /// </summary>
    public enum ContextMenuItemNames
    {
        ContextMenu_Export,

        ContextMenu_Favourite,

        Export = ContextMenu_Export,

        ExportToJson = ContextMenu_Export,

        SmartTagExport = ContextMenu_Export,

        AddFavourite = ContextMenu_Favourite
    }
}

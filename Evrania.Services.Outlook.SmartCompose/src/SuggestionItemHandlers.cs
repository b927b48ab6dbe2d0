/*
 * Delegates for suggestion clicks and context-menu choices; each carries the row type so a handler
 * can tell email, attachment, image and header rows apart.
 */
using System;
using System.Windows.Forms;
using Evrania.Services.Outlook.SmartCompose.Controls;

namespace Evrania.Services.Outlook.SmartCompose
{
    public delegate void SuggestionItemClickHandler(object sender, SuggestionItemType suggestionItemType, MouseEventArgs mouseEventArgs);

    public delegate void SuggestionItemContextMenuClickHandler(object sender, SuggestionItemType suggestionItemType, ContextMenuAction contextMenuAction, EventArgs eventArgs);
}

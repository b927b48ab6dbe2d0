namespace Evrania.Services.Outlook.Ttp.Extensions
{
    using System;
    using System.Reflection;
    using Evrania.Logging;
    using Evrania.Services.Outlook.Framework.Mapi;
    using Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Explorer extension methods.
    /// </summary>
    public static class ExplorerExtensions
    {
        #region Private Fields

        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger(typeof(ExplorerExtensions));

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Gets current selected item.
        /// </summary>
        /// <param name="explorer">The explorer to check.</param>
        /// <param name="selectedItemsCount">The selected item count.</param>
        /// <returns>The current item. <see langword="null"/> will be returned on any failure.</returns>
        public static object GetSelectedItem(this Explorer explorer, out int selectedItemsCount)
        {
            Selection selection = null;

            // As an out parameter it must be set before any return. It stays 0 for a null explorer
            // or on failure.
            selectedItemsCount = 0;

            if (explorer is null)
            {
                return null;
            }

            try
            {
                selection = explorer.Selection;
                if (selection != null)
                {
                    selectedItemsCount = selection.Count;

                    if (selectedItemsCount == 0)
                    {
                        return null;
                    }

                    // Outlook collections start at 1, so this is the first selected item; the rest
                    // of a multi-selection is ignored. The returned COM object is not released
                    // here.
                    return selection[1];
                }
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("GetSelectedMailItem: Failed to get the current selected mail item from the explorer selection.", ex);
                }
            }
            finally
            {
                // Runs on every path, including the early return for an empty selection.
                ComObj<Selection>.SafeRelease(selection, false);
            }

            return null;
        }

        /// <summary>
        /// Number of selected item.
        /// </summary>
        /// <param name="explorer">The explorer to check.</param>
        /// <returns>The count of selected items. Will return <c>0</c> on any failure.</returns>
        public static int GetSelectedItemsCount(this Explorer explorer)
        {
            if (explorer == null)
            {
                return 0;
            }

            Selection selection = null;
            try
            {
                selection = explorer.Selection;
                if (selection != null)
                {
                    // Returning from inside the try still runs the finally, so the selection is
                    // released.
                    return selection.Count;
                }
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("GetSelectedItemsCount: Failed to get the current selected item count from the explorer selection.", exception);
                }
            }
            finally
            {
                ComObj<Selection>.SafeRelease(selection, false);
            }

            return 0;
        }

        /// <summary>
        /// Gets the Outlook items current folder item count.
        /// </summary>
        /// <param name="explorer">The explorer instance.</param>
        /// <returns>The number of item parts in the item store.</returns>
        public static int GetCurrentFolderItemCount(this Explorer explorer)
        {
            if (explorer == null)
            {
                return 0;
            }

            MAPIFolder folder = null;
            Items items = null;
            int itemCount = 0;

            try
            {
                folder = explorer.CurrentFolder;

                if (folder != null)
                {
                    items = folder.Items;
                    if (items != null)
                    {
                        itemCount = items.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("GetCurrentFolderItemCount: Failed to get the item count from the explorer current folder.", ex);
                }
            }
            finally
            {
                // Released in reverse order of acquisition: the items collection first, then the
                // folder it came from.
                ComObj<Items>.SafeRelease(items, false);
                ComObj<MAPIFolder>.SafeRelease(folder, false);
            }

            return itemCount;
        }

        /// <summary>
        /// Gets whether the current explorer is an inline response or normal.
        /// </summary>
        /// <param name="explorer">The explorer.</param>
        /// <returns><see langword="true" /> when it is an inline response, otherwise <see langword="false" />.</returns>
        public static bool IsInlineResponse(this Explorer explorer)
        {
            if (explorer == null)
            {
                return false;
            }

            object inlineResponse = null;
            try
            {
                // Read by late binding. A failure to resolve the member throws, is logged below as
                // a warning, and counts as no inline response.
                inlineResponse = explorer.GetType().InvokeMember("ActiveInlineResponse", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, explorer, null);
                return inlineResponse != null;
            }
            catch (Exception exception)
            {
                if (Log.IsWarnEnabled)
                {
                    Log.Warn("IsInlineResponse: The current explorer does not contain an inline response. " + exception.Message);
                }
            }
            finally
            {
                // The inline response object is released even when it was found; only the bool
                // leaves the method.
                ComObj<object>.SafeRelease(inlineResponse, false);
            }

            return false;
        }

        #endregion Public Methods
    }
}

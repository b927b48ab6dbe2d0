using System;

// ReSharper disable once CheckNamespace

namespace Evrania.Services.Outlook.Ttp
{
  /// <summary>
  /// ActionEventManager's EventArgs
  /// </summary>
  internal class ActionEventManagerEventArgs : EventArgs
    {
    /// <summary>
    /// Current data is using to categorizes Operation, in particular which form to use to display data
    /// </summary>
    public object ItemParentSource { get; }

    /// <summary>
    /// Flag indicates whether the Inspect View needs to be activated or not. 
    /// Example is when user is Double Clicking on Returned Quarantined item on Search Results page.  
    /// </summary>
    public bool ActivateForm { get; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="itemParentSource">source of the mailItem</param>
    /// <param name="activateForm"><b>True</b> to activate the Inspect View for the MailItem; <b>False</b> otherwise.</param>
    public ActionEventManagerEventArgs(object itemParentSource, bool activateForm = false)
    {
      // The source is stored as given, with no null check, so consumers must handle a null value.
      ItemParentSource = itemParentSource;
      // Defaults to false, so the Inspect View is only activated when a caller asks for it
      // explicitly.
      ActivateForm = activateForm;
    }
  }
}

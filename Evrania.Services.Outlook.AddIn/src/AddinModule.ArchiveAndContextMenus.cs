/*
 * Handles the add-in's Outlook ribbon and right-click menu commands. These cover archive searches
 * on the selected mail's subjects, a five-slot menu of archive folder favourites, online mailbox
 * views, spam reporting and sender blocking on the selection, stubbing marks, large file send and
 * receive, and the interception of Outlook's own attach, reply and forward buttons. The favourites
 * menu shares state through c_favourites: button ids are mapped to favourites when the menu is
 * built, and the click handler looks them up. The menu setup methods run before a menu is shown,
 * and they set both the classic and the 2013 variant of each control. COM objects taken from the
 * explorer are released in finally blocks.
 */
namespace Evrania.Services.Outlook.AddIn
{
  using System.Collections.Generic;
  using System.Linq;

  using AddinExpress.MSO;
  using AddinExpress.OL;

  using Evrania.Services.Outlook.Extension;
  using Evrania.Services.Outlook.Extension.ArchiveSearch;
  using Evrania.Services.Outlook.Extension.Capabilities;
  using Evrania.Services.Outlook.Extension.Common;
  using Evrania.Services.Outlook.Extension.Gateway;
  using Evrania.Services.Outlook.Framework;
  using Evrania.Services.Outlook.Framework.Mapi;
  using Evrania.Services.Outlook.Framework.OOM;
  using Evrania.Logging;
  using Evrania.Services.Outlook.AddIn.LargeFileSend;
  using Evrania.Services.Outlook.Extension.Server;
  using Evrania.Services.Outlook.Ttp.Extensions;
  using Evrania.Services.Outlook.UI.Core;
  using Evrania.Services.Outlook.UI.Infrastructure;
  using Evrania.Services.Outlook.UI.Infrastructure.Services;
  using Evrania.Services.Windows.Interfaces.Data;

  using Microsoft.Office.Interop.Outlook;
  using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

  public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
  {
    #region Navigate to Archive Search
    /// <summary>
    /// Runs an archive subject search for the selected mails. Nothing happens when the service
    /// check fails or when no subject can be read from the selection.
    /// </summary>
    private void EmailContext_Subject_Click(object sender)
    {
      if (!ValidateServiceStatus(true))
      {
        return;
      }

      var subjects = _app.Utils.GetSelectedMailItemSubjects();
      if (subjects == null || subjects.Length == 0)
      {
        return;
      }

      // Each subject is passed through MailUtils.CleanSubject before the query is built together
      // with the user's primary addresses. The navigation is tagged with the Outlook source rather
      // than the User source that the ribbon views use.
      PerformSearch(Extension.ArchiveSearch.Muse.QuickSearches.GetSubjectQuery(ServiceAgent.Instance.GetPrimaryAddresses().ToList(), subjects.Select(MailUtils.CleanSubject)), NavigationEventSource.Outlook);
    }

    /// <summary>
    /// The 2013 ribbon callbacks take extra control and pressed arguments, which they ignore. They
    /// only forward the sender to the shared context-menu handlers.
    /// </summary>
    private void EmailContext_Sender_2013_Click(object sender, IRibbonControl control, bool pressed)
    {
      EmailContext_Sender_Click(sender);
    }

    private void EmailContext_Subject_2013_Click(object sender, IRibbonControl control, bool pressed)
    {
      EmailContext_Subject_Click(sender);
    }
    #endregion

    #region Archive browse favourites
    /// <summary>
    /// Rebuilds the five favourite buttons from the service's current list. Slots are 1-based, so
    /// with three favourites buttons 01 to 03 show items 0 to 2, and buttons 04 and 05 are hidden
    /// because the count is less than their slot number.
    /// </summary>
    public void UpdateArchiveBrowseFavouritesMenu()
    {
      // When the agent is not functional, the buttons and c_favourites are left exactly as the
      // last build set them.
      if(!ServiceAgent.IsFunctional)
      {
        if (log.IsDebugEnabled) log.Debug("building archive browse favourites ribbon menu aborted due to uninitialised state");
        return;
      }

      var favourites = GetArchiveFoldersFavourites();
      // With no favourites, the stored favourites are dropped, the first button shows the no-data
      // caption and buttons 02 to 05 are hidden.
      if(favourites == null || favourites.Count == 0)
      {
        c_favourites.Clear();
        SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_01, Evrania.Services.Outlook.Assets.Resources.ArchiveFoldersFavourites_NoData);
        // The favourites list may be null here. SetArchiveBrowseFavourite treats null like an
        // empty list and hides the button.
        SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_02, favourites, 2);
        SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_03, favourites, 3);
        SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_04, favourites, 4);
        SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_05, favourites, 5);
        return;
      }

      SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_01, favourites, 1);
      SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_02, favourites, 2);
      SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_03, favourites, 3);
      SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_04, favourites, 4);
      SetArchiveBrowseFavourite(ui_main_ribbon_archive_folders_favourite_menu_05, favourites, 5);
    }

    /// <summary>
    /// Refreshes the favourites only when the Visible property is changing to true, which happens
    /// as the menu is about to show. Other property types return before the value is cast to bool.
    /// </summary>
    private void BrowseArchive_OnPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
    {
      if(e.PropertyType != ADXRibbonControlPropertyType.rcptVisible)
      {
        return;
      }

      var isPressed = (bool)e.Value;
      if(isPressed)
      {
        UpdateArchiveBrowseFavouritesMenu();
      }
    }

    /// <summary>
    /// Fetches the favourites for the profile's Padea address by blocking on the async service call
    /// until it completes. It returns null when the service check fails, when the call is cancelled
    /// (silently), or when any other exception occurs (logged). Callers treat null the same as an
    /// empty list.
    /// </summary>
    private System.Collections.Generic.List<Evrania.Services.Windows.Interfaces.Data.ArchiveFolders.ArchiveFoldersFavourite> GetArchiveFoldersFavourites()
    {
      if(ValidateServiceStatus(false))
      {
        try
        {
          var favourites = BootstrapperFactory.Instance.ArchiveFolderService.GetFavouritesAsync(_app.Profile.Padea.Address);
          return favourites.GetAwaiter().GetResult();
        }
        catch(System.OperationCanceledException) { }
        catch(System.Exception fault)
        {
          log.Error("failed to display archive folders favourites", fault);
        }
      }
      return null;
    }

    /// <summary>
    /// Shows the favourite for a 1-based slot, or hides the button when the list is too short; for
    /// example, a list of 4 with index 5 hides the button. The favourite is stored under button.Id,
    /// replacing any earlier entry, so the click handler can find it later.
    /// </summary>
    private void SetArchiveBrowseFavourite(ADXRibbonButton button, System.Collections.Generic.List<Evrania.Services.Windows.Interfaces.Data.ArchiveFolders.ArchiveFoldersFavourite> favourites, int index)
    {
      if(favourites == null || favourites.Count < index)
      {
        button.Visible = false;
        return;
      }
      button.Visible = true;
      var favourite = favourites[index - 1];
      button.Caption = favourite.Name;
      c_favourites[button.Id] = favourite;
    }

    /// <summary>
    /// Overload that sets a fixed caption, used for the no-data text. A null or empty caption hides
    /// the button. This overload does not touch c_favourites.
    /// </summary>
    private void SetArchiveBrowseFavourite(ADXRibbonButton button, string favourite)
    {
      if(string.IsNullOrEmpty(favourite))
      {
        button.Visible = false;
        return;
      }
      button.Visible = true;
      button.Caption = favourite;
    }

    /// <summary>
    /// Opens the archive browse view at the folder path of the favourite that
    /// SetArchiveBrowseFavourite stored for the clicked button's id. Nothing happens when the
    /// sender is not a ribbon button, or when no favourite (or a null one) is stored for that id.
    /// </summary>
    private void ArchiveBrowse_Favourites_OnClick(object sender, IRibbonControl control, bool pressed)
    {
      var button = sender as ADXRibbonButton;
      if(button == null)
      {
        return;
      }

      Evrania.Services.Windows.Interfaces.Data.ArchiveFolders.ArchiveFoldersFavourite favourite = null;
      if(c_favourites != null && c_favourites.TryGetValue(button.Id, out favourite) && favourite != null)
      {
        BootstrapperFactory.Instance.ActivateView(MenuNames.ArchiveBrowseFavourite, NavigationEventSource.User, new object[] { favourite.FolderPath });
      }
    }
    #endregion

    #region Online Mailbox

    /// <summary>
    /// The two online mailbox handlers differ only in the source they pass to DisplayOnlineMailbox.
    /// </summary>
    private void OnlineInbox_Click(object sender, IRibbonControl control, bool pressed)
    {
      DisplayOnlineMailbox(Extension.Views.OnlineSource.Inbox);
    }

    private void OnlineSentItems_Click(object sender, IRibbonControl control, bool pressed)
    {
      DisplayOnlineMailbox(Extension.Views.OnlineSource.SentItems);
    }

    #endregion

    #region Act on many selected emails

    /// <summary>
    /// Reads the current explorer's selection only to skip the work when nothing is selected. Any
    /// failure, such as a null explorer throwing on the Selection access, is logged and swallowed.
    /// </summary>
    public async void ReportAsSpamForCurrentMailItems(ReportSpamType reportSpamType, OutlookEventSource eventSource, AnalyticEvents analyticEvent)
    {
      if (!ValidateServiceStatus(true))
        return;

      Microsoft.Office.Interop.Outlook.Explorer explorer = null;
      Microsoft.Office.Interop.Outlook.Selection selection = null;

      try
      {
        explorer = _app.Utils.GetCurrentExplorer();
        selection = explorer.Selection;
        var count = selection.Count;
        if(count < 1)
        {
          return;
        }
        // The selected mail items are reported together by ReportSpam, which takes them from the
        // window the command came from, asks for confirmation and moves them to junk.
        ReportSpam(analyticEvent, eventSource, reportSpamType);
      }
      catch (System.Exception ex)
      {
        if (log.IsErrorEnabled)
          log.Error("Error reporting spam with web service ", ex);       
      }
      finally
      {
        // Releases the selection before the explorer it came from. Either may still be null when
        // an earlier step threw.
        ComObj<object>.SafeRelease(selection, true);
        ComObj<object>.SafeRelease(explorer, true);
      }
    }

    /// <summary>
    /// Uses the same pattern as spam reporting: the selection count only gates the call, and
    /// blockPart is passed through unchanged.
    /// </summary>
    private async void BlockSendersForCurrentMailItems(BlockPart blockPart, OutlookEventSource eventSource, AnalyticEvents analyticEvent)
    {
      if (!ValidateServiceStatus(true))
        return;

      Microsoft.Office.Interop.Outlook.Explorer explorer = null;
      Microsoft.Office.Interop.Outlook.Selection selection = null;

      try
      {
        explorer = _app.Utils.GetCurrentExplorer();
        selection = explorer.Selection;
        // The senders of the selected mail items are blocked together by BlockSendersOfSelection,
        // which takes them from the window the command came from and moves the items to junk.
        if (selection.Count > 0)
        {
          BlockSendersOfSelection(analyticEvent, eventSource, blockPart);
        }
      }
      catch (System.Exception ex)
      {
        if (log.IsErrorEnabled)
          log.Error("Failed to block sender", ex);
      }
      finally
      {
        ComObj<object>.SafeRelease(selection, true);
        ComObj<object>.SafeRelease(explorer, true);
      }
    }

    /// <summary>
    /// Moves the items to the profile's default Junk folder. A missing folder or a failed move is
    /// only logged, so the caller gets no sign that the items stayed where they were.
    /// </summary>
    private void MoveItemsToJunk(IEnumerable<SafeMailItem> items)
    {
      try
      {
        var targetFolder = _app.Profile.GetKnownFolder(OlDefaultFolders.olFolderJunk);
        if (targetFolder == null)
        {
          if (log.IsErrorEnabled)
            log.Error("MoveItemsToJunk: Unable to get Junk folder.");
          return;
        }
        _app.Utils.MoveMailItems(items, targetFolder);
      }
      catch (System.Exception ex)
      {
        if (log.IsErrorEnabled)
          log.Error("MoveItemsToJunk: failed to move messages to junk folder ", ex);
      }
    }

    /// <summary>
    /// Marks each selected mail for stubbing, or unmarks it when mark is false. Each wrapper is
    /// disposed with false straight after it is handled. A null selection does nothing.
    /// </summary>
    private void MarkSelectedItemsForStubbing(bool mark = true)
    {
      var mailItems = _app.Utils.GetSelectedMailItems();
      if (mailItems == null)
        return;

      foreach (var item in mailItems)
      {
        if (mark)
          item.MarkForStubbing();
        else
          item.UnmarkForStubbing();

        item.Dispose(false);
      }
    }

    #endregion

    #region Edit Action Menus with AddinExpress

    /// <summary>
    /// Answers the 2013 ribbon's visibility query for the context menu items.
    /// SetupRightClickContextMenu runs first for every sender, so the stubbing buttons' Visible
    /// values are current. The matching control's Visible is then copied into e.Value, which the
    /// ribbon uses. A sender not matched below leaves e.Value unchanged.
    /// </summary>
    private void ui_mailitem_menu_2013_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
    {
      bool visible;

      if (e.PropertyType != ADXRibbonControlPropertyType.rcptVisible)
        return;

      SetupRightClickContextMenu();

      if (sender == ui_mailitem_menu_gateway_user_stubbing_mark_2013)
      {
        visible = ui_mailitem_menu_gateway_user_stubbing_mark_2013.Visible;
        e.Value = visible;
      }
      else if (sender == ui_mailitem_menu_gateway_user_stubbing_unmark_2013)
      {
        visible = ui_mailitem_menu_gateway_user_stubbing_unmark_2013.Visible;
        e.Value = visible;
      }
      else if (sender == ui_mailitem_menu_gateway_senders_report_spam_phishing_2013)
      {
        // The spam/phishing setup and the search setup run only when their own control is being
        // queried, not for every item.
        SetupRightClickContextMenuReportSpamPhishing();
        visible = ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Visible;
        e.Value = visible;
      }
      else if (sender == ui_mailitem_menu_search_sender_2013)
      {
        SetupRightClickContextMenuAdvancedSearch();
        visible = ui_mailitem_menu_search_sender_2013.Visible;
        e.Value = visible;
      }
    }

    /// <summary>
    /// Before the classic context menu adds its controls, all three setup methods run so the
    /// visibility is ready when the menu appears.
    /// </summary>
    private void ui_mailitem_menu_BeforeAddControls(object sender, System.EventArgs e)
    {
      SetupRightClickContextMenu();
      SetupRightClickContextMenuReportSpamPhishing();
      SetupRightClickContextMenuAdvancedSearch();
    }

    /// <summary>
    /// Decides whether the mark and unmark stubbing buttons show. When the capability is off, there
    /// is no capabilities object, or the form server file is missing, the method returns without
    /// touching visibility, so the earlier values stay. A null selection or a non-Exchange current
    /// store hides all four buttons.
    /// </summary>
    private void SetupRightClickContextMenu()
    {

      if (CurrentCapabilities == null || !CurrentCapabilities.IsEnabled("Archive.Stubbing") || !_app.FormServerFileExists)
        return;

      var items = _app.Utils.GetSelectedMailItems();
      var isProfileOk = OutlookProfile.IsExchangeStore(_app.Profile.CurrentFolder.StoreId);

      if (items == null || !isProfileOk)
      {
        DisableStubbingMenu();
        return;
      }

      int itemsCount = items.Count();
      bool showMarkUnmark = false;
      bool isStubbed = false;
      bool hasUnstubbed = false;
      // For one item, IsStubbed returns whether the item is stubbed and sets the out flag. An
      // unstubbed item shows Mark when the flag is false and Unmark when it is true. A stubbed
      // item shows neither button.
      if (itemsCount == 1)
      {
        isStubbed = items.First().IsStubbed(out showMarkUnmark);
        ui_mailitem_menu_gateway_user_stubbing_mark.Visible = !isStubbed && !showMarkUnmark;
        ui_mailitem_menu_gateway_user_stubbing_unmark.Visible = !isStubbed && showMarkUnmark;

        ui_mailitem_menu_gateway_user_stubbing_mark_2013.Visible = !isStubbed && !showMarkUnmark;
        ui_mailitem_menu_gateway_user_stubbing_unmark_2013.Visible = !isStubbed && showMarkUnmark;
      }
      else
      {
        // For several items, stubCount counts stubbed items and lfsStubCount counts unstubbed
        // items whose out flag was set. For example, with 5 items of which 2 are stubbed, 1 is
        // flagged and 2 are plain: 5 != 3, so Mark shows, and lfsStubCount is 1, so Unmark shows
        // too.
        int lfsStubCount = 0;
        int stubCount = 0;
        bool shouldMarkUsStubbing;
        bool shouldUnMarkUsStubbing;

        foreach (var i in items)
        {
          // hasUnstubbed is overwritten by each IsStubbed call, so the check below reflects only
          // the current item.
          if (i.IsStubbed(out hasUnstubbed))
          {
            stubCount++;
          }
          else
          {
            if (hasUnstubbed)
              lfsStubCount++;
          }
        }

        shouldMarkUsStubbing = itemsCount != lfsStubCount + stubCount;
        shouldUnMarkUsStubbing = lfsStubCount > 0;

        ui_mailitem_menu_gateway_user_stubbing_mark.Visible = shouldMarkUsStubbing;
        ui_mailitem_menu_gateway_user_stubbing_unmark.Visible = shouldUnMarkUsStubbing;

        ui_mailitem_menu_gateway_user_stubbing_mark_2013.Visible = shouldMarkUsStubbing;
        ui_mailitem_menu_gateway_user_stubbing_unmark_2013.Visible = shouldUnMarkUsStubbing;


      }

      // Each wrapper that was read is disposed with false once visibility has been set.
      foreach (SafeMailItem i in items)
        i.Dispose(false);
    }

    /// <summary>
    /// Hides the mark and unmark buttons in both the classic and the 2013 menus.
    /// </summary>
    private void DisableStubbingMenu()
    {
      ui_mailitem_menu_gateway_user_stubbing_mark.Visible = ui_mailitem_menu_gateway_user_stubbing_unmark.Visible = false;
      ui_mailitem_menu_gateway_user_stubbing_mark_2013.Visible = ui_mailitem_menu_gateway_user_stubbing_unmark_2013.Visible = false;
    }

    /// <summary>
    /// Picks between the single report-message button and the spam/phishing buttons. When there are
    /// no capabilities, a feature is off or the store is not Exchange, the method returns without
    /// changing visibility.
    /// </summary>
    private void SetupRightClickContextMenuReportSpamPhishing()
    {
      if (CurrentCapabilities == null)
        return;

      bool spamEnabled = CurrentCapabilities.IsEnabled("Gateway.Block.ReportSpam");
      bool oneButtonExpEnabled = IsOneButtonExperienceEnabled(CurrentCapabilities);
      if (!spamEnabled || !oneButtonExpEnabled )
      {
        return;
      }

      var isProfileOk = OutlookProfile.IsExchangeStore(_app.Profile.CurrentFolder.StoreId);
      if (!isProfileOk)
        return;

      //Enable only for a single mail.
      int selectedItemCount = _app.Utils.GetCurrentExplorer().GetSelectedItemsCount();
      // The early return already requires oneButtonExpEnabled, so this branch always shows the
      // report-message buttons and hides the spam/phishing ones. Any other selection count hides
      // all four.
      if (selectedItemCount == 1)
      {
        ui_mailitem_menu_gateway_report_message.Visible = oneButtonExpEnabled;
        ui_mailitem_menu_gateway_report_message_2013.Visible = oneButtonExpEnabled;
        ui_mailitem_menu_gateway_report_spam_phishing.Visible = !oneButtonExpEnabled;
        ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Visible = !oneButtonExpEnabled;
      }
      else
      {
        ui_mailitem_menu_gateway_report_message.Visible = false;
        ui_mailitem_menu_gateway_report_message_2013.Visible = false;
        ui_mailitem_menu_gateway_report_spam_phishing.Visible = false;
        ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Visible = false;
      }
    }

    /// <summary>
    /// Shows the search menu only for a single selection. count starts at 1, so when reading the
    /// selection throws, the menu is handled as if one item were selected.
    /// </summary>
    private void SetupRightClickContextMenuAdvancedSearch()
    {
      if (CurrentCapabilities == null || !CurrentCapabilities.IsEnabled("Archive.Search.Context"))
        return;

      var isProfileOk = OutlookProfile.IsExchangeStore(_app.Profile.CurrentFolder.StoreId);
      if (!isProfileOk)
        return;

      Microsoft.Office.Interop.Outlook.Explorer explorer = null;
      Microsoft.Office.Interop.Outlook.Selection selection = null;
      int count = 1;
      try
      {
        explorer = _app.Utils.GetCurrentExplorer();
        selection = explorer.Selection;
        count = selection.Count;
      }
      catch (System.Exception ex)
      {
        if (log.IsErrorEnabled)
          log.Error("GetSelectedMailItemSenders: Unexpected error ", ex);
      }
      finally
      {
        ComObj<object>.SafeRelease(selection, true);
        ComObj<object>.SafeRelease(explorer, true);
      }

      // The parent menus are hidden for an empty or multiple selection. For one item they are set
      // again below from what can be read.
      ui_mailitem_menu_search.Visible = count == 1;
      ui_mailitem_menu_search_2013.Visible = count == 1;
      if (count == 1)
      {
        SendDirection prevailingDirection;
        // The sender address and the subject are each read again from the selection. Each sub-item
        // shows only when its value is present.
        var senders = _app.Utils.GetSelectedMailItemEmailAddress(out prevailingDirection);
        var isFirstSenderSupported = senders != null && senders.Any();

        ui_mailitem_menu_search_sender.Visible = isFirstSenderSupported;
        ui_mailitem_menu_search_sender_2013.Visible = isFirstSenderSupported;

        var subject = _app.Utils.GetSelectedMailItemSubjects();
        var isFirstSubjectSupported = subject != null && subject.Any();

        ui_mailitem_menu_search_subject.Visible = isFirstSubjectSupported;
        ui_mailitem_menu_search_subject_2013.Visible = isFirstSubjectSupported;

        // The parent menu shows when at least one sub-item does. For example, with a sender found
        // but no subject, the parent and the sender item show and the subject item is hidden.
        ui_mailitem_menu_search.Visible
          = ui_mailitem_menu_search_2013.Visible
          = isFirstSenderSupported || isFirstSubjectSupported;
      }
    }
    #endregion

    /// <summary>
    /// Records the analytics event even when the pool is not ready. It then opens the status view,
    /// or shows a not-authenticated error owned by the active Outlook window; the ?. passes null
    /// when Utils is unavailable.
    /// </summary>
    private void LfsManageSentItems()
    {
      if (!ValidateServiceStatus(true))
        return;

      TrackEvent(AnalyticEvents.DisplayLargeFileSendStatus);

      if (ServiceAgent.Instance.MessagePoolIsInitialised())
      {
        // open the LFS Sent Items Audit window.
        BootstrapperFactory.Instance.ActivateView(MenuNames.SecureFileSendStatus, NavigationEventSource.User);
      }
      else
      {
        BootstrapperFactory.Instance.WindowService.ShowError(
           Evrania.Services.Outlook.Assets.Resources.LargeFileSend,
           Evrania.Services.Outlook.Assets.Resources.YouAreNotYetAuthenticatedPleaseTryAgainLater,
           AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle(),
           null,
           ConfirmationButtons.OK);
      }
    }

    /// <summary>
    /// Switches uploads on or off through a new LargeFileMailSender over the Outlook service.
    /// Unlike the other commands, this one checks only that the message pool is initialised, not
    /// the service status.
    /// </summary>
    private void LfsEnableUploadQueue(bool enable)
    {
      if (ServiceAgent.Instance.MessagePoolIsInitialised())
      {
        var lfsSender = new LargeFileMailSender(ServiceAgent.Instance.OutlookService);
        lfsSender.EnableUploads(enable);
      }
      else
      {
        BootstrapperFactory.Instance.WindowService.ShowError(
           Evrania.Services.Outlook.Assets.Resources.LargeFileSend,
           Evrania.Services.Outlook.Assets.Resources.YouAreNotYetAuthenticatedPleaseTryAgainLater,
           AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle(),
           null,
           ConfirmationButtons.OK);
      }
    }

    /// <summary>
    /// Creates a new mail and runs the attach workflow on it. Display is called only when the
    /// result is Large; in that case the menu state and the secure-file-send region are set on that
    /// mail's inspector. The mail item and the inspector are released in finally on every path.
    /// </summary>
    private void LargeFileSendCreateNewEmail()
    {
      if (!ValidateServiceStatus(true))
        return;

      TrackEvent(AnalyticEvents.DisplayLargeFileSend);

      var mailItem = _app.Profile.CreateNewMailItem(string.Empty, string.Empty, string.Empty, null, true);
      if (mailItem != null)
      {
        Inspector inspector = null;

        try
        {
          // The inspector is taken before attaching so that the same inspector receives the form
          // region and the preview hide.
          inspector = mailItem.GetInspector;
          var result = AttachFileToMailItem(true, mailItem);
          if (result == AttachFileResult.Large)
          {
            mailItem.Display();
            UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.LargeFileSend);
            ShowInspectorFormRegion(true, Extension.Views.InspectorRegionMode.SecureFileSend, inspector);

            // When protected preview is enabled, its form is hidden in this inspector, and the
            // compose tab is activated last.
            if (TtpCapabilities.Instance.IsTtpProtectedPreviewEnabled)
            {
              ui_form_ttp_mail_preview?.Hide(inspector);
            }

            ui_mailitem_ribbon_compose.Activate();
          }
        }
        catch (System.Exception e)
        {
          // Only the exception message is logged, not the stack trace.
          if (log.IsErrorEnabled) log.Error("{0}: Failed to create large file send item. {1}", "LFS", e.Message);
        }
        finally
        {
          ComObj<object>.SafeRelease(mailItem, true);
          ComObj<object>.SafeRelease(inspector, true);
        }
      }
    }

    /// <summary>
    /// Opens a new-item dialog and switches it to secure-file-receive mode, with no attach step.
    /// The inspector and the mail item are released before the compose tab is activated.
    /// </summary>
    private void LargeFileReceiveCreateNewEmail()
    {
      if (!ValidateServiceStatus(true))
        return;

      TrackEvent(AnalyticEvents.DisplayLargeFileReceive);

      var mailItem = _app.Profile.DisplayNewItemDialog(string.Empty, string.Empty, string.Empty, string.Empty, true);
      if (mailItem != null)
      {
        UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.LargeFileReceive);

        var itemInspector = mailItem.GetInspector;
        ShowInspectorFormRegion(true, Extension.Views.InspectorRegionMode.SecureFileReceive, itemInspector);

        ComObj<object>.SafeRelease(itemInspector, true);
        ComObj<object>.SafeRelease(mailItem, true);

        ui_mailitem_ribbon_compose.Activate();
      }
    }

    /// <summary>
    /// Intercepts Outlook's Attach File button. When large file send is enabled and the mail is not
    /// RTF, the workflow runs and the built-in action is always cancelled; only a Large result
    /// switches the compose window to secure send. Otherwise Outlook's own attach runs unchanged.
    /// </summary>
    private void ui_mailitem_ribbon_outlook_attach_file_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      var isLfsEnabled = IsLFSEnabled();
      var isRtf = _app.Utils.IsRtfEmail();

      if (isLfsEnabled && !isRtf)
      {
        if (log.IsDebugEnabled) log.Debug("{0}: Intercepted Attach File button. Executing LFS workflow.", "LFS");

        var result = AttachFileToMailItem();
        if (result == AttachFileResult.Large)
        {
          UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.LargeFileSend);
          ShowInspectorFormRegion(true, Extension.Views.InspectorRegionMode.SecureFileSend);

          ui_mailitem_ribbon_compose.Activate();
        }

        // either way, we need to cancel
        e.Cancel = true;
      }
      else
      {
        if (log.IsDebugEnabled) log.Debug("{0}: Intercepted Attach File button. Ignoring LFS workflow. IsLfsEnabled = {1}, IsRtfEmail = {2}", "LFS", isLfsEnabled, isRtf);
      }
    }

    /// <summary>
    /// All three conditions must hold: the service is initialised, Application.LargeFileSend is
    /// enabled through the capability hierarchy, and no secure message policy is selected.
    /// </summary>
    private bool IsLFSEnabled()
    {
      return ServiceAgent.IsInitialised
        && CurrentCapabilities.IsHeirarchyEnabled("Application.LargeFileSend")
        && !SecureMessagePolicyIsSelected;
    }

    /// <summary>
    /// Checks all selected Mail Items to see if at least one of them is Stubbed.
    /// </summary>
    /// <returns>A tick if at least one is stubbed, or a false otherwise.</returns>
    private bool AtLeastOneSelectedMailItemIsStubbed()
    {
      Selection mailItems = null;

      try
      {
        mailItems = _app.Utils.GetCurrentlySelectedMailItems();
        if (mailItems == null)
          return false;

        // The COM selection is 1-based, so the loop runs from 1 to Count. Non-mail items are
        // released and skipped. The first stubbed mail returns true at once, and the finally still
        // releases the selection.
        for (int i = 1; i <= mailItems.Count; i++)
        {
          var safeMsg = false;

          object mailItemObject = mailItems[i];

          if (!Modules.StubMessageHandler.IsMailType(mailItemObject))
          {
            ComObj<object>.SafeRelease(mailItemObject, true);
            continue;
          }

          MailItem mailItem = mailItemObject as MailItem;

          // The wrapper is disposed by the using block before the result is checked.
          using (var safeMailItem = new SafeMailItem(AddInApplication.Instance.Profile, mailItem, false))
          {
            safeMsg = safeMailItem.IsStubbed();
          }
          if (safeMsg)
            return true;
        }
      }
      catch (System.Exception ex)
      {
        if (log.IsErrorEnabled) log.Error("AtLeastOneSelectedMailItemIsStubbed failed ", ex);
      }
      finally
      {
        ComObj<object>.SafeRelease(mailItems, true);
      }
      return false;
    }

    /// <summary>
    /// Each explorer reply or forward handler passes its mode to HandleMessageFromExplorer. It
    /// cancels Outlook's built-in command when that call returns true.
    /// </summary>
    private void ui_main_ribbon_outlook_forward_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      e.Cancel = HandleMessageFromExplorer(Evrania.Services.Outlook.Framework.OOM.MailReplyMode.Forward);
    }

    private void ui_main_ribbon_outlook_forward_as_attachment_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      e.Cancel = HandleMessageFromExplorer(Evrania.Services.Outlook.Framework.OOM.MailReplyMode.ForwardAsAttachment);
    }

    private void ui_main_ribbon_outlook_reply_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      e.Cancel = HandleMessageFromExplorer(Evrania.Services.Outlook.Framework.OOM.MailReplyMode.Reply);
    }

    private void ui_main_ribbon_outlook_replyall_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      e.Cancel = HandleMessageFromExplorer(Evrania.Services.Outlook.Framework.OOM.MailReplyMode.ReplyAll);
    }

    /// <summary>
    /// The inspector handlers follow the same rule as the explorer ones, but go through
    /// HandleMessageFromInspector.
    /// </summary>
    private void ui_mailitem_ribbon_outlook_forward_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      e.Cancel = HandleMessageFromInspector(Evrania.Services.Outlook.Framework.OOM.MailReplyMode.Forward);
    }

    private void ui_mailitem_ribbon_outlook_forward_as_attachment_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      e.Cancel = HandleMessageFromInspector(Evrania.Services.Outlook.Framework.OOM.MailReplyMode.ForwardAsAttachment);
    }

    private void ui_mailitem_ribbon_outlook_reply_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      e.Cancel = HandleMessageFromInspector(Evrania.Services.Outlook.Framework.OOM.MailReplyMode.Reply);
    }

    private void ui_mailitem_ribbon_outlook_replyall_OnAction(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
    {
      e.Cancel = HandleMessageFromInspector(Evrania.Services.Outlook.Framework.OOM.MailReplyMode.ReplyAll);
    }
  }
}

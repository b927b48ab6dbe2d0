/*
 * Watches new mail in an Outlook profile and moves messages whose TTP data marks them suspicious
 * into a "Suspicious Messages" subfolder. The Enabled switch works in one of two ways set by the
 * mode: in AdxEvents mode it subscribes a NewMailEx handler, and in any other mode it creates a
 * mail rule through SafeTtpRules. For each new entry ID, the handler opens the item and reads its
 * TtpMessageData through SafeTtpMailItem. If the item is suspicious, the handler moves it and
 * caches that data under the moved item's EntryID. Dispose turns Enabled off.
 */
using System;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.Ttp.Cache;
using MsOutlook = Microsoft.Office.Interop.Outlook;
using AddinExpress.MSO;

// ReSharper disable once CheckNamespace
namespace Evrania.Services.Outlook.Ttp
{
  /// <summary>
  /// The TTP Inbox Monitor
  /// </summary>
  public partial class TtpInboxMonitor : IDisposable
  {
    private readonly ILog _log;
    private readonly ADXOutlookAppEvents _adxOutlookAppEvents;
    private readonly ITtpMessageCache _ttpMessageCache;
    private readonly TtpInboxMonitorMode _ttpInboxMonitorMode;
    /// <summary>
    /// Lets the setter ignore repeated enable or disable calls, so the handler is never subscribed
    /// twice or removed when it was not added.
    /// </summary>
    private bool _enabled = false;

    /// <summary>
    /// Creates the TTP Inbox Monitor.
    /// </summary>
    /// <param name="adxOutlookAppEvents">The Outlook application events</param>
    /// <param name="outlookProfile">OutlookProfile</param>
    /// <param name="ttpMessageCache">The TTP Message cache</param>
    /// <param name="ttpInboxMonitorMode">The TTP Inbox Monitor Mode</param>
    public TtpInboxMonitor(ADXOutlookAppEvents adxOutlookAppEvents, OutlookProfile outlookProfile, ITtpMessageCache ttpMessageCache, TtpInboxMonitorMode ttpInboxMonitorMode)
    {
      _log = Log.Default.GetLogger<TtpInboxMonitor>();
      _adxOutlookAppEvents = adxOutlookAppEvents;
      _outlookProfile = outlookProfile;
      _ttpMessageCache = ttpMessageCache;
      _ttpInboxMonitorMode = ttpInboxMonitorMode;

      if (_log.IsDebugEnabled)
      {
        _log.Debug($"{nameof(TtpInboxMonitor)}: Created new TTP Inbox monitor in mode: {ttpInboxMonitorMode}");
      }
    }

    /// <summary>
    /// The switch on/off to monitor messages in the inbox.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return _enabled;
      }

      set
      {
        if (value)
        {
          if (_enabled)
          {
            return;
          }

          // The mode is fixed at construction, so the disable path below checks the same value and
          // undoes the matching subscription.
          if (_ttpInboxMonitorMode == TtpInboxMonitorMode.AdxEvents)
          {
            _adxOutlookAppEvents.NewMailEx += AdxEventsNewMailEx;

            if (_log.IsDebugEnabled)
            {
              _log.Debug($"{nameof(TtpInboxMonitor)}: Subscribed to NewMailEx");
            }
          }
          else
          {
            // Create mail rule
            var safeTtpRules = new SafeTtpRules(_outlookProfile);
            safeTtpRules.AddRule(SafeTtpRuleType.MoveSuspiciousMessageToFolder);

            if (_log.IsDebugEnabled)
            {
              _log.Debug($"{nameof(TtpInboxMonitor)}: Created rule of type {SafeTtpRuleType.MoveSuspiciousMessageToFolder}");
            }
          }

          _enabled = true;
        }
        else
        {
          if (!_enabled)
          {
            return;
          }

          // Disabling removes the event handler only in AdxEvents mode; no other work is done here
          // for the rule mode.
          if (_ttpInboxMonitorMode == TtpInboxMonitorMode.AdxEvents)
          {
            _adxOutlookAppEvents.NewMailEx -= AdxEventsNewMailEx;

            if (_log.IsDebugEnabled)
            {
              _log.Debug($"{nameof(TtpInboxMonitor)}: Unsubscribed from NewMailEx");
            }
          }

          _enabled = false;
        }
      }
    }

    /// <summary>
    /// The entry IDs arrive as one comma-separated string. For example, "A, B,,C" splits into "A",
    /// " B" and "C", because the empty entry is dropped, and trimming then gives A, B and C.
    /// </summary>
    private void AdxEventsNewMailEx(object sender, string entryIdCollection)
    {
      if (entryIdCollection == null)
      {
        return;
      }

      var entryIds = entryIdCollection.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries); // comma

      foreach (var entryId in entryIds)
      {
        var entryIdTrimmed = entryId.Trim();

        MsOutlook.MailItem movedMailItem = null;
        MsOutlook.MailItem moMailItem = null;

        // Each entry has its own try block, so a failure on one item is logged and the loop goes
        // on to the next.
        try
        {
          moMailItem = _outlookProfile.OpenMailItemRaw(null, entryIdTrimmed);

          if (moMailItem == null)
          {
            continue;
          }

          var isMessageSuspicious = false;
          Model.TtpMessageData ttpMessageData = null;

          // Only the data and the flag are kept from this block, so the wrapper is disposed before
          // the item is moved.
          using (var safeTtpMailItem = new SafeTtpMailItem(moMailItem, true))
          {
            ttpMessageData = safeTtpMailItem.TtpMessageData;

            if (ttpMessageData != null)
            {
              isMessageSuspicious = ttpMessageData.IsSuspicious;
            }
          }

          if (isMessageSuspicious)
          {
            if (_log.IsDebugEnabled)
            {
              _log.Debug($"{nameof(TtpInboxMonitor)}: Moving suspicious message to the folder {"Suspicious Messages"}");
            }

            // Move original message to Suspicious Messages folder
            movedMailItem = MoveItemToSuspiciousMessageFolder(moMailItem);

            // The cache key is the EntryID of the item returned by Move, not of the original. A
            // null result means the move failed, and then nothing is cached.
            if (movedMailItem != null)
            {
              // Add data to cache
              _ttpMessageCache.AddEntry(movedMailItem.EntryID, ttpMessageData);
            }
          }
        }
        catch (Exception e)
        {
          if (_log.IsErrorEnabled)
          {
            _log.Error($"{nameof(TtpInboxMonitor)}: Failed to process TTP message.", e);
          }
        }
        finally
        {
          // Both COM references are released here for every entry, including the continue path and
          // entries that throw.
          ComObj<MsOutlook.MailItem>.SafeRelease(moMailItem);
          ComObj<MsOutlook.MailItem>.SafeRelease(movedMailItem);
        }
      }
    }
    
    /// <summary>
    /// Returns the item in its new folder, or null when no folder was obtained or the move threw.
    /// Errors are logged and not rethrown, and the caller must release the returned item.
    /// </summary>
    private MsOutlook.MailItem MoveItemToSuspiciousMessageFolder(MsOutlook.MailItem mailItem)
    {
      MsOutlook.MAPIFolder suspiciousMessagesFolder = null;
      MsOutlook.MailItem result = null;

      try
      {
        var safeRootFolder = _outlookProfile.PadeaRootFolder;

        // The folder is requested under the profile's root folder on every move, by the same name
        // the debug message logs.
        suspiciousMessagesFolder = safeRootFolder.CreateSubfolder("Suspicious Messages");
        if (suspiciousMessagesFolder != null)
        {
          result = mailItem.Move(suspiciousMessagesFolder);
        }
      }
      catch (Exception e)
      {
        if (_log.IsErrorEnabled)
        {
          _log.Error($"{nameof(TtpInboxMonitor)}: Failed to move message to suspicious folder.", e);
        }
      }
      finally
      {
        // Only the folder is released here, because the moved item is handed to the caller.
        ComObj<MsOutlook.MAPIFolder>.SafeRelease(suspiciousMessagesFolder);
      }

      return result;
    }

    #region IDisposable implementation

    /// <summary>
    /// Releases all resources.
    /// </summary>
    public void Dispose()
    {
      // Going through the setter means a second Dispose call does nothing, because of the enabled
      // guard.
      Enabled = false;
    }

    #endregion
  }
}

/*
 * Maps a server-supplied ExtensionCapabilities set onto the add-in's ribbon groups, ribbon buttons
 * and mail-item context menus by reading dotted capability paths and setting each control's
 * Visible and Enabled flags. A parent group or submenu is hidden again when all of its children
 * end up hidden. The constructor fixes the Office culture before the designer and ribbon are
 * built, and captures the constructing thread's Dispatcher. The other members check whether the
 * service agent is connected, timestamp entries into the shared InMemoryLog, and show, hide or
 * recolour the SmartSearch panel for the current explorer. CurrentCapabilities falls back to the
 * pre-authentication set when no capabilities are loaded yet.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Threading;

using AddinExpress.MSO;
using AddinExpress.OL;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

using Evrania.Logging;
using Evrania.Mapi.Forms;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.SmartCompose;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Modules.Policy;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Outlook.Ttp;

using Process = System.Diagnostics.Process;
using Timer = System.Timers.Timer;
using System.Security.Cryptography;
using IAsyncResult = System.IAsyncResult;
using CommonServiceLocator;
#pragma warning disable 218


namespace Evrania.Services.Outlook.AddIn {
  public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
  {
    /// <summary>
    /// The order matters: the culture manager gets the shared log first, then the thread and
    /// resource cultures are set, and only then are the components and ribbon created.
    /// </summary>
    public AddinModule()
    {
      // Hands the static in-memory log to the culture manager before the next two calls, so
      // anything it records lands in the same list that LogToMemory writes to.
      OfficeCultureManager.InMemoryLog = InMemoryLog;
      OfficeCultureManager.SetDefaultThreadCulture();
      // Runs before InitializeComponent and InitializeRibbon so resource strings loaded while they
      // build controls use the Office UI culture rather than the default one.
      InitializeAddInResourcesCulture(OfficeCultureManager.GetOfficeCultureInfo());

      InitializeComponent();
      InitializeRibbon();

      this.OnError += new ADXError_EventHandler(AddinModule_OnError);
      // Keeps the Dispatcher of the thread running this constructor, which is the thread that
      // created the ribbon controls.
      _uiDispatcher = Dispatcher.CurrentDispatcher;
    }

    /// <summary>
    /// Applies the Gateway capability tree in three parts (Block, OnHold, Transport), all under the
    /// master "Gateway" switch. When that switch is off, the final branch hides every gateway group
    /// and menu in one place.
    /// </summary>
    private void DisplayGatewayCapabilities(ExtensionCapabilities caps)
    {
      // Computed once up front. It already requires Gateway and Gateway.Block, so inside the Block
      // branch it reflects only the OneButtonExperience setting.
      var isOneButtonExperience = IsOneButtonExperienceEnabled(caps);
      if (log.IsDebugEnabled)
        log.Debug("Gateway.SpamPhishing.OneButtonExperience" + isOneButtonExperience.ToString());

      if (caps.IsEnabled("Gateway"))
      {
        if (log.IsDebugEnabled)
          log.Debug("Gateway:true");

        ui_main_ribbon_gateway_group.Visible = true;

        #region Display Block Capabilities
        if (caps.IsEnabled("Gateway.Block"))
        {
          if (log.IsDebugEnabled)
            log.Debug("Gateway.Block: true");

          ui_mailitem_ribbon_read_gateway_senders_group.Visible = true;
          ui_mailitem_ribbon_read_gateway_senders_blockaddress.Enabled = caps.IsEnabled("Gateway.Block.Address");
          ui_mailitem_ribbon_read_gateway_senders_blockdomain.Enabled = caps.IsEnabled("Gateway.Block.Domain");

          // One-button mode replaces the separate spam and phishing menus with a single
          // report-message button on both the read ribbon and the main ribbon.
          if (isOneButtonExperience)
          {
            ui_mailitem_ribbon_read_gateway_senders_report_message.Visible = true;
            ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Visible = false;
            ui_mailitem_menu_gateway_report_spam_phishing.Visible = false;
            ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Visible = false;
            ui_mailitem_menu_gateway_senders_spam_2013.Visible = false;

            ui_main_ribbon_gateway_report_message_button.Visible = true;
            ui_main_ribbon_gateway_report_spam_phishing_split_button.Visible = false;
          }
          else
          {
            ui_main_ribbon_gateway_report_message_button.Visible = false;
            ui_mailitem_ribbon_read_gateway_senders_report_message.Visible = false;
            // Every spam/phishing menu variant, including the separate *_2013 menu instances, is
            // gated by the same Gateway.Block.ReportSpam capability.
            ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Visible = caps.IsEnabled("Gateway.Block.ReportSpam");
            ui_mailitem_menu_gateway_report_spam_phishing.Visible = caps.IsEnabled("Gateway.Block.ReportSpam");
            ui_mailitem_menu_gateway_senders_spam.Visible = caps.IsEnabled("Gateway.Block.ReportSpam");
            ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Visible = caps.IsEnabled("Gateway.Block.ReportSpam");
            ui_mailitem_menu_gateway_senders_spam_2013.Visible = caps.IsEnabled("Gateway.Block.ReportSpam");
          }
          
          ui_main_ribbon_gateway_senders_button.Enabled = caps.IsEnabled("Gateway.Block.Address");
          ui_main_ribbon_gateway_senders_blockaddress.Enabled = caps.IsEnabled("Gateway.Block.Address");
          ui_main_ribbon_gateway_senders_blockdomain.Enabled = caps.IsEnabled("Gateway.Block.Domain");

          // Allows the display of the SPAM / Phishing buttons if they are enabled
          EnableSpamPhishing(caps);
          
          ui_main_ribbon_gateway_senders_manage.Enabled = caps.IsEnabled("Gateway.Block.ManagedSenders");

          ui_mailitem_menu_gateway_senders_blockaddress.Visible = caps.IsEnabled("Gateway.Block.Address");
          ui_mailitem_menu_gateway_senders_blockdomain.Visible = caps.IsEnabled("Gateway.Block.Domain");
          ui_mailitem_menu_gateway_senders_blockaddress_2013.Visible = caps.IsEnabled("Gateway.Block.Address");
          ui_mailitem_menu_gateway_senders_blockdomain_2013.Visible = caps.IsEnabled("Gateway.Block.Domain");

          // A parent senders submenu is shown only if at least one child item is visible. For
          // example, Address on and Domain off leaves it visible. This must run after the child
          // flags above are set, because it reads them back.
          ui_mailitem_menu_gateway_senders.Visible = ui_mailitem_menu_gateway_senders_blockaddress.Visible || ui_mailitem_menu_gateway_senders_blockdomain.Visible;
          ui_mailitem_menu_gateway_senders_2013.Visible = ui_mailitem_menu_gateway_senders_blockaddress_2013.Visible || ui_mailitem_menu_gateway_senders_blockdomain_2013.Visible;
        }
        else
        {
          // With blocking off, the chained assignments such as a.Enabled = a.Visible = false store
          // false into Visible first and then into Enabled.
          if (log.IsDebugEnabled)
            log.Debug("Gateway.Block:false");

          ui_mailitem_ribbon_read_gateway_senders_group.Visible = false;
          ui_main_ribbon_gateway_report_message_button.Visible = false;
          ui_main_ribbon_gateway_senders_button.Enabled = ui_main_ribbon_gateway_senders_button.Visible = false;
          ui_main_ribbon_gateway_report_spam_phishing_split_button.Enabled = ui_main_ribbon_gateway_report_spam_phishing_split_button.Visible = false;
          ui_main_ribbon_gateway_senders_manage.Enabled = ui_main_ribbon_gateway_senders_manage.Visible = false;
          ui_mailitem_menu_gateway_senders.Visible = false;
          ui_mailitem_menu_gateway_senders_2013.Visible = false;
          ui_mailitem_menu_gateway_report_spam_phishing.Visible = false;
          ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Visible = false;
          ui_mailitem_menu_gateway_senders_spam_2013.Visible = false;
          ui_mailitem_menu_gateway_senders_spam.Visible = false;
        }
        #endregion

        #region Display OnHold Capabilities
        if (log.IsDebugEnabled)
          log.Debug(string.Format("{0}: {1}", "Gateway.OnHoldItems", caps.IsEnabled("Gateway.OnHoldItems")));

        // Stays false when Gateway.OnHoldItems is disabled, so the group check below treats that
        // case the same as having no on-hold sub-features.
        bool allowPersonalOrModerated = false;

        if (caps.IsEnabled("Gateway.OnHoldItems"))
        {
          if (log.IsDebugEnabled)
            log.Debug("Gateway.OnHoldItems:true");

          bool allowPersonal = caps.IsEnabled("Gateway.OnHoldItems.Personal");
          bool allowModerated = caps.IsEnabled("Gateway.OnHoldItems.Moderated");

          allowPersonalOrModerated = (allowPersonal || allowModerated);

          // The on-hold button appears when either sub-capability is on. Its Personal and
          // Moderated entries are enabled individually, so one of them can be greyed out.
          ui_main_ribbon_gateway_onholditems.Enabled = ui_main_ribbon_gateway_onholditems.Visible = allowPersonalOrModerated;

          ui_main_ribbon_gateway_onholditems_personal.Enabled = allowPersonal;
          ui_main_ribbon_gateway_onholditems_moderated.Enabled = allowModerated;
        }

        // The main gateway group is hidden when it would have no content. For example, Gateway on,
        // Block off and neither on-hold sub-feature on hides it. Transport controls live in
        // compose-ribbon groups, so they are unaffected.
        if (!caps.IsEnabled("Gateway.Block") && !allowPersonalOrModerated)
        {
          ui_main_ribbon_gateway_group.Visible = false;
        }
        #endregion

        #region Display Transport Capabilities
        if (caps.IsEnabled("Gateway.Transport"))
        {
          if (log.IsDebugEnabled)
            log.Debug("Gateway.Transport:true");

          ui_mailitem_ribbon_compose_gateway_transport_group.Visible = true;

          // The secure group is decided on its own. The empty-group check at the end of this
          // region does not consider it.
          if (IsSecureMessagingEnabled(caps) == true)
          {
            ui_mailitem_ribbon_compose_gateway_secure_group.Visible = true;
          }
          else
          {
            ui_mailitem_ribbon_compose_gateway_secure_group.Visible = false;
            ui_mailitem_ribbon_compose_gateway_secure_menu.Enabled = ui_mailitem_ribbon_compose_gateway_secure_menu.Visible = false;
          }

          if (caps.IsEnabled("Gateway.Transport.Stationery"))
          {
            if (log.IsDebugEnabled)
              log.Debug("Gateway.Transport.Stationery:true");
						// The stationery menu needs both the parent capability and its .Select
						// child. The "none" entry is gated by Stationery.AllowNoStationery, which
						// sits outside the Gateway path.
						ui_mailitem_ribbon_compose_gateway_stationary_menu.Enabled = ui_mailitem_ribbon_compose_gateway_stationary_menu.Visible = caps.IsEnabled("Gateway.Transport.Stationery.Select");
						ui_mailitem_ribbon_compose_gateway_stationary_none.Visible = caps.IsEnabled("Stationery.AllowNoStationery");
          }
          else
          {
            if (log.IsDebugEnabled)
              log.Debug("Gateway.Transport.Stationery:false");
            ui_mailitem_ribbon_compose_gateway_stationary_menu.Enabled = ui_mailitem_ribbon_compose_gateway_stationary_menu.Visible = false;
          }

          if (caps.IsEnabled("Gateway.Transport.Attachments"))
          {
            if (log.IsDebugEnabled)
              log.Debug("Gateway.Transport.Attachments:true");
            ui_mailitem_ribbon_compose_gateway_documents_menu.Enabled = ui_mailitem_ribbon_compose_gateway_documents_menu.Visible = caps.IsEnabled("Gateway.Transport.Attachments.Convert");
            ui_mailitem_ribbon_compose_gateway_striplink.Enabled = ui_mailitem_ribbon_compose_gateway_striplink.Visible = caps.IsEnabled("Gateway.Transport.Attachments.StripLink");
          }
          else
          {
            if (log.IsDebugEnabled)
              log.Debug("Gateway.Transport.Attachments:false");
            ui_mailitem_ribbon_compose_gateway_documents_menu.Enabled = ui_mailitem_ribbon_compose_gateway_documents_menu.Visible = false;
            ui_mailitem_ribbon_compose_gateway_striplink.Enabled = ui_mailitem_ribbon_compose_gateway_striplink.Visible = false;
          }

          // Reads back the Visible flags set above, so it must stay after them. If stationery,
          // document conversion and strip-link are all hidden, the transport group is hidden as
          // well.
          if (ui_mailitem_ribbon_compose_gateway_stationary_menu.Visible == false &&
            ui_mailitem_ribbon_compose_gateway_documents_menu.Visible == false &&
            ui_mailitem_ribbon_compose_gateway_striplink.Visible == false)
          {
            ui_mailitem_ribbon_compose_gateway_transport_group.Visible = false;
          }
        }
        else
        {
          ui_mailitem_ribbon_compose_gateway_secure_group.Visible = false;
          ui_mailitem_ribbon_compose_gateway_transport_group.Visible = false;
        }
        #endregion
      }
      else
      {
        if (log.IsDebugEnabled)
          log.Debug("Gateway:false");

        ui_mailitem_menu_gateway_senders.Visible = false;
        ui_mailitem_menu_gateway_senders_2013.Visible = false;
        ui_mailitem_menu_gateway_report_spam_phishing.Visible = false;
        ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Visible = false;
        ui_mailitem_menu_gateway_senders_spam_2013.Visible = false;
        ui_mailitem_menu_gateway_senders_spam.Visible = false;

        ui_main_ribbon_gateway_group.Visible = false;
        ui_mailitem_ribbon_compose_gateway_secure_group.Visible = false;
        ui_mailitem_ribbon_compose_gateway_transport_group.Visible = false;
        ui_mailitem_ribbon_read_gateway_senders_group.Visible = false;
      }
    }

    /// <summary>
    /// Visibility is the product of two gates: the server hierarchy Application.LargeFileSend and
    /// the local LargeFileShareSettings.AllowSend and AllowReceive flags. Send and receive controls
    /// are each shown only when both their gates pass.
    /// </summary>
    private void DisplayLargeFileShareCapabilities(ExtensionCapabilities caps)
    {
      var lfsSettings = LargeFileShareSettings.Current;

      // The hierarchy check gates both directions, so local settings can narrow what the server
      // allows but never widen it.
      var allowLfsTransport = caps.IsHeirarchyEnabled("Application.LargeFileSend");
      var allowLfsSend = allowLfsTransport && lfsSettings.AllowSend;
      var allowLfsReceive = allowLfsTransport && lfsSettings.AllowReceive;

      if (log.IsDebugEnabled)
        log.Debug("LFS: AllowSend = {0}, AllowReceive = {1}", allowLfsSend.ToString(), allowLfsReceive.ToString());

      if (allowLfsTransport)
      {
        this.ui_main_ribbon_large_file_send_group.Visible = true;
        this.ui_mailitem_ribbon_compose_lfs_group.Visible = true;
      }
      else
      {
        this.ui_main_ribbon_large_file_send_group.Visible = false;
        this.ui_mailitem_ribbon_compose_lfs_group.Visible = false;
      }

      if (allowLfsSend)
      {
        this.ui_main_ribbon_large_file_send.Visible = true;
        this.ui_mailitem_ribbon_compose_lfs_attach.Visible = true;
        this.ui_mailitem_ribbon_compose_toggle_lfs.Visible = true;
      }
      else
      {
        this.ui_main_ribbon_large_file_send.Visible = false;
        this.ui_mailitem_ribbon_compose_lfs_attach.Visible = false;
        this.ui_mailitem_ribbon_compose_toggle_lfs.Visible = false;
      }

      if (allowLfsReceive)
      {
        this.ui_main_ribbon_large_file_receive.Visible = true;
        this.ui_mailitem_ribbon_compose_request_lfr.Visible = true;
      }
      else
      {
        this.ui_mailitem_ribbon_compose_request_lfr.Visible = false;
        this.ui_main_ribbon_large_file_receive.Visible = false;
      }

      // Overrides the group visibility set earlier. For example, if the hierarchy is enabled but
      // local settings allow neither send nor receive, both groups and the queue toggle are hidden
      // again. The queue toggle is set only here.
      if (!allowLfsSend && !allowLfsReceive)
      {
        this.ui_mailitem_ribbon_compose_lfs_group.Visible = false;
        this.ui_main_ribbon_lfs_queue_toggle.Visible = false;
        this.ui_main_ribbon_large_file_send_group.Visible = false;
      }
      else
      {
        this.ui_main_ribbon_large_file_send_group.Visible = true;
        this.ui_main_ribbon_lfs_queue_toggle.Visible = true;
        this.ui_mailitem_ribbon_compose_lfs_group.Visible = true;
      }
    }

    private void DisplayFeedbackCapabilities(ExtensionCapabilities caps)
    {
      // The indexer's value is used directly as a Visible flag on the feedback button of the main,
      // read and compose ribbons.
      var allowFeedback = caps["AllowFeedback"];

      if (log.IsDebugEnabled)
        log.Debug("AllowFeedback:" + allowFeedback.ToString());

      this.ui_main_ribbon_services_feedback.Visible = allowFeedback;
      this.ui_mailitem_ribbon_read_services_feedback.Visible = allowFeedback;
      this.ui_mailitem_ribbon_compose_services_feedback.Visible = allowFeedback;
    }
    private void DisplayTtpCapabilities(ExtensionCapabilities caps)
    {
      // Delegates to the TTP capabilities singleton, which resolves its own settings from the same
      // capability set.
      TtpCapabilities.Instance.ResolveCapabilities(caps);
    }

    private void HideAllCapabilitiesExceptHelp(ExtensionCapabilities caps)
    {
      // Does nothing unless the capability set is empty, and any non-empty set leaves the ribbon
      // untouched.
      if (!caps.IsEmpty)
      {
        // Only do anything if the capabilities are unavailable / empty.
        return;
      }

      // Queues the actual control changes through UiScheduler.UiExecute instead of touching them
      // on the calling thread.
      UiScheduler.UiExecute(() =>
      {
        HideAllCapabilitiesExceptHelpImpl(caps);
      }, this, false, 0, null);
    }

    private void HideAllCapabilitiesExceptHelpImpl(ExtensionCapabilities caps)
    {
      // Only these two buttons are disabled here; every other control keeps its current state.
      this.ui_main_ribbon_continuity_active.Enabled = false;
      this.ui_main_ribbon_services_options.Enabled = false;
    }

    private static bool IsQuickSearchEnabled(ExtensionCapabilities caps)
    {
      // Both search checks are thin wrappers, so the capability logic stays in
      // ExtensionCapabilitiesHelpers.
      return ExtensionCapabilitiesHelpers.IsQuickSearchEnabled(caps);
    }

    public static bool IsSmartSearchPanelEnabled(ExtensionCapabilities caps)
    {
      return ExtensionCapabilitiesHelpers.IsSmartSearchPanelEnabled(caps);
    }

    /// <summary>
    /// Checks if the ONE_BUTTON_EXPERIENCE setting is enabled or not.
    /// This setting controls work related to creating a unified inbox for Blocked senders and On-Hold Spam.
    /// </summary>
    /// <param name="caps">The hierarchy of capabilities</param>
    /// <returns>True if ONE_BUTTON_EXPERIENCE is enabled; else returns false.</returns>
    private static bool IsOneButtonExperienceEnabled(ExtensionCapabilities caps)
    {
      // All three must hold. For example, Gateway on, Gateway.Block off and OneButtonExperience on
      // still yields false.
      var isOneButtonExperience = caps.IsEnabled("Gateway") &&
        caps.IsEnabled("Gateway.Block") &&
        caps.IsEnabledFullPath("Gateway.SpamPhishing.OneButtonExperience");

      return isOneButtonExperience;
    }

    private bool IsSecureMessagingEnabled(ExtensionCapabilities caps)
    {
      // Either CCM version is enough. With CCM off and CCM.V2 on, secure messaging counts as
      // enabled.
      var enabled = caps.IsEnabledFullPath("Gateway.Transport.CCM");
      var ccmv2 = caps.IsEnabledFullPath("Gateway.Transport.CCM.V2");

      if (log.IsDebugEnabled)
        log.Debug(String.Format("IsSecureMessagingEnabled - ENABLE_GATEWAY_TRANSPORT_CCM: {0}", enabled));

      if (log.IsDebugEnabled)
        log.Debug(String.Format("IsSecureMessagingEnabled - ENABLE_GATEWAY_TRANSPORT_CCM_V2: {0}", ccmv2));

      return enabled || ccmv2;
    }

    /// <summary>
    /// Gets a value indicating whether an MSI repair or uninstall procedure is currently running.
    /// </summary>
    private bool IsInRegistration {
      // Evaluated lazily and cached in the nullable _isInRegistration, so the command line is
      // inspected at most once per process.
      get {
        if (_isInRegistration == null) {
          var parent = Process.GetCurrentProcess();
          var args = Environment.GetCommandLineArgs();

          // True when the first command-line argument, the executable path, ends with
          // adxregistrator.exe in any letter case. An empty argument array yields false.
          _isInRegistration = (args.Length > 0 && args[0].EndsWith("adxregistrator.exe", StringComparison.InvariantCultureIgnoreCase));
        }

        return (bool)_isInRegistration;
      }
    }

    public ExtensionCapabilities CurrentCapabilities
    {
      get
      {
        //Adding this here for when capabilities are invalid and Outlook is closed.
        if (_app == null || _app.CurrentCapabilities == null) {
          // Returns the pre-authentication set when the application object or its capabilities are
          // missing, so callers never receive null from this property.
          return Evrania.Services.Outlook.Extension.Capabilities.ExtensionCapabilities.PreAuthentication;
        }
        return _app.CurrentCapabilities;
      }
    }


		/// <summary>
		/// <para>If the service agent is not connected:</para>
		/// <para> - shows a dialog box that the Evrania Services for Outlook is disabled</para>
		/// <para>Returns false if the service agent is unavailable, else true.</para>
		/// </summary>
		/// <param name="showWarningDialog">Indicates whether the dialog box should be shown</param>
		/// <returns>True if the service agent is running, otherwise false</returns>
		public bool ValidateServiceStatus(bool showWarningDialog = true)
		{
			// Queries the agent on every call; the result is not cached.
			var status = ServiceAgent.GetServiceAgentStatus();
			if (status.Connected) 
			{
				return true;
			}

			if (showWarningDialog) {
				// The dialog pairs a localized communication-error title with the agent's own
				// status text.
				BootstrapperFactory.Instance.WindowService.ShowWarning(Evrania.Services.Outlook.Assets.Resources.CommunicationError, status.StatusText);
			}

			return false;
		}

    #region MemberLog methods

    /// <summary>
    /// Writes a message to memory.
    /// They will be dumped to a file when either disposed or using the menu to check a message.
    /// </summary>
    /// <param name="message">Message to save to memory</param>
    private static void LogToMemory(string message) {
      // The timestamp uses UTC, formatted with the current thread culture's short date and long
      // time patterns, and is prefixed to the message before it is added to the shared list.
      DateTime now = DateTime.UtcNow;
      var log_at = now.ToShortDateString() + " " + now.ToLongTimeString();
      InMemoryLog.Add(log_at + ": " + message);
    }

    #endregion

    #region SmartSearch Helpers

    /// <summary>
    /// To show the panel, it first looks for a form on the current explorer. If none exists, it
    /// applies the region to that explorer and retries. Hiding only acts on a form that already
    /// exists.
    /// </summary>
    private void ShowSmartSearchPanel( bool show )
    {
      ADXOlForm form = ui_panel_smart_search.GetCurrentForm();

      if ( show )
      {
        if ( form == null )
        {
          Explorer explorer = null;
          try
          {
            // The explorer COM object is released in the finally block, even if the form lookup or
            // ApplyTo throws.
            explorer = _app.Utils.GetCurrentExplorer();
            form = ui_panel_smart_search.GetForm(explorer);

            //
            // Needed to initialize form data if this is the first
            // time this explorer has shown the form
            //
            if ( form == null )
            {
              // When the region has never been applied to this explorer, GetForm returns null.
              // ApplyTo attaches it so that the second lookup can succeed.
              ui_panel_smart_search.ApplyTo( explorer );
              form = ui_panel_smart_search.GetForm(explorer);
            }
          }
          finally
          {
            ComObj<object>.SafeRelease(explorer, true);
          }
        }

        // The form is both shown and re-enabled, so a form left disabled is usable again.
        if ( form != null )
        {
          form.Show();
          form.Enabled = true;
        }
        else if ( log.IsErrorEnabled )
        {
          log.Error("ShowSmartSearchPanel: Unable to get a form associated with the SmartSearch region.");
        }
      }
      else if ( form != null )
      {
        // With no form there is nothing to hide, so hiding is a no-op.
        form.Hide();
      }
    }

    /// <summary>
    /// Falls back to looking up the form on the current explorer, then releases that explorer. If
    /// no form is found, the colour is silently not applied.
    /// </summary>
    private void UpdateSmartSearchPanelBackColour(Color color)
    {
      //
      // Now attempt to force the Outlook panel to have the same backcolor as the searchpanel.
      //
      ADXOlForm smartSearchForm = ui_panel_smart_search.GetCurrentForm();
      if (smartSearchForm == null)
      {
        Explorer explorer = _app.Utils.GetCurrentExplorer();
        smartSearchForm = ui_panel_smart_search.GetForm(explorer);
        ComObj<object>.SafeRelease(explorer, true);
      }

      if (smartSearchForm != null)
      {
        smartSearchForm.BackColor = color;
      }
    }
    #endregion

    #region Resource Localization

    /// <summary>
    /// Initializes the culture used by the Resources (i.e it's language file)
    /// for the add-in.
    /// </summary>
    /// <param name="culture">The culture for the language to Use.</param>
    /// <remarks>
    /// The Resources class requires this setting be made before class is accessed
    /// or it show the English strings always.
    /// </remarks>
    internal static void InitializeAddInResourcesCulture(CultureInfo culture)
    {
      // If setting the culture throws, the error is recorded in the in-memory log when that log
      // exists, and the resources keep their previous culture.
      try 
      {
        Evrania.Services.Outlook.Assets.Resources.Culture = culture;
      } 
      catch (System.Exception e) 
      {
        if (InMemoryLog != null) 
        {
          InMemoryLog.Add("Unable to set the resource culture");
          InMemoryLog.Add(e.Message);
        }
      }
    }

    #endregion
  }
}

using System;
using System.Collections.Generic;
using System.Windows.Threading;
using AddinExpress.OL;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// The add-in module's side that the add-in application (022) and the TTP manager call back into: its ribbon
    /// state, its form regions, its UI modules and thread, its report-as-spam command and its recall ribbon button.
    /// The add-in module (022) implements it.
    /// </summary>
    public interface IAddInAppUiEvents
    {
        ADXOlFormsManager FormsManager { get; }

        Dispatcher UiDispatcher { get; }

        void ReportAsSpamForCurrentMailItems(ReportSpamType reportSpamType, OutlookEventSource eventSource, AnalyticEvents analyticEvent);

        void UpdateRibbonRecallMessageStatus(bool enabled);

        void UpdateCapabilities(ExtensionCapabilities capabilities);

        void UpdateRibbonInitializationStatus(bool show, string statusText = null);

        void UpdateArchiveBrowseFavouritesMenu();

        void NotifyUpdateAvailable(LatestVersion version);

        void FatalShutdown(Exception ex);

        void HookRibbonReplyEvents();

        IEnumerable<IMsoUiModule> CreateModules();
    }
}

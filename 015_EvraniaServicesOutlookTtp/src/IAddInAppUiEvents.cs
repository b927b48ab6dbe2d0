using AddinExpress.OL;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// The add-in module's side the TTP manager calls back into: its form regions, its report-as-spam command and its
    /// recall ribbon button. The add-in module (022) implements it.
    /// </summary>
    public interface IAddInAppUiEvents
    {
        ADXOlFormsManager FormsManager { get; }

        void ReportAsSpamForCurrentMailItems(ReportSpamType reportSpamType, OutlookEventSource eventSource, AnalyticEvents analyticEvent);

        void UpdateRibbonRecallMessageStatus(bool enabled);
    }
}

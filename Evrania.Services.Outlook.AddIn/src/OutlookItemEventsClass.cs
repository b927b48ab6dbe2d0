using AddinExpress.MSO;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// The add-in's item events class (Add-in Express connects it to the mail item of the active window).
    /// </summary>
    public class OutlookItemEventsClass : ADXOutlookItemEvents
    {
        public OutlookItemEventsClass(ADXAddinModule module)
            : base(module)
        {
        }
    }
}

namespace Evrania.Services.Outlook.AddIn
{
    using AddinExpress.MSO;

    using Evrania.Services.Outlook.Framework;
    using Evrania.Services.Outlook.Ttp;

    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        /// <summary>
        /// After the service has recalled a message: the item is marked recalled (its window then shows the
        /// recalled banner and the recall checks refuse it) and the recall button is turned off.
        /// </summary>
        private void RemoveRecalledItemFromInbox(SafeTtpMailItem safeTtpMailItem)
        {
            safeTtpMailItem.MarkAsRecalled();
            UpdateRibbonRecallMessageStatus(false);
        }
    }
}

/*
 * Declares the recipient validation contract for an Outlook MailItem, along with a monitor mode
 * choice and a set of combinable validator flags.
 */
using System;
using Evrania.Services.Outlook.Ttp.Model;
using Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Ttp {
  public interface ITtpRecipientValidator {
    TtpRecipientValidationResult ValidateRecipients( MailItem mailItem );

    void CacheAddressList();
  }

  public enum TtpInboxMonitorMode {
    EventDriven,
    RuleDriven,
    /// <summary>
    /// AdxEvents shares EventDriven's value 0, so the two names compare equal.
    /// </summary>
    AdxEvents = EventDriven
  }

  [Flags]
  public enum TtpRecipientValidatorFlags {
    LocalAddressCache = 1,
    GlobalAddressBook = 2,
    Api = 4
  }
}

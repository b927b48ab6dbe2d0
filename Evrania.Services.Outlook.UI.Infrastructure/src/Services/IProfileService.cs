/*
 * Declares the mailbox profile state: the mail application, a primary and an active Mailbox, and a
 * collection of delegate mailboxes, with ActivePadeaChanged for listeners. Switching mailboxes
 * goes through ChangeActiveMailbox or the two ChangeActiveMailboxToPrimary overloads.
 */
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System;
using System.Collections.ObjectModel;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IProfileService : IRequireInitialisation
    {
        event EventHandler<ActivePadeaChangedEventArgs> ActivePadeaChanged;

        IMailApplication MailApplication { get; }

        Mailbox PrimaryPadea { get; set; }

        Mailbox ActivePadea { get; set; }

        ObservableCollection<Mailbox> DelegateMailboxes { get; set; }

        void ChangeActiveMailbox(Mailbox mailbox);
        void ChangeActiveMailboxToPrimary();
        /// <summary>
        /// This overload also takes a navigation target and params values, the same shape that
        /// INavigationService.NavigateAsync takes.
        /// </summary>
        void ChangeActiveMailboxToPrimary(MenuNames navigationTarget, params object[] navigationParameters);
    }
}

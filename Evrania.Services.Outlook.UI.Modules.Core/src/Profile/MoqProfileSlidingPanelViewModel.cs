/*
 * Supplies the profile sliding panel with fixed sample data: four delegate mailboxes built from
 * names and addresses, with the panel marked as expanded. The first mailbox in that list becomes
 * ActivePadea. Both values are set once in the constructor and exposed through getter-only
 * properties.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Evrania.Services.Windows.Interfaces.Data;
using System.Linq;

namespace Evrania.Services.Outlook.UI.Modules.Core.Profile
{
    public class MoqProfileSlidingPanelViewModel : ProfileSlidingPanelViewModel
    {
        private readonly ObservableCollection<Infrastructure.Models.Mailbox> _delegateMailboxes;
        private readonly Infrastructure.Models.Mailbox _activePadea;

        public MoqProfileSlidingPanelViewModel() : base()
        {
            // Each entry passes null as the middle argument, and only the second passes true as
            // the last one.
            _delegateMailboxes = new ObservableCollection<Infrastructure.Models.Mailbox>
            {
                new Infrastructure.Models.Mailbox(new MailAddress("Jacko", "jacko@sample-one.example"), null, false),
                new Infrastructure.Models.Mailbox(new MailAddress("jdoe", "jdoe@sample-corp.example"), null, true),
                new Infrastructure.Models.Mailbox(new MailAddress("Billy", "billy@sample-two.example"), null, false),
                new Infrastructure.Models.Mailbox(new MailAddress("walkdead", "walkdead@sample-three.example"), null, false)
            };
            IsExpanded = true;

            // First() has four entries to pick from, so it cannot throw here.
            _activePadea = _delegateMailboxes.First();
        }

        /// <summary>
        /// Returns the same collection instance on every call.
        /// </summary>
        public ObservableCollection<Infrastructure.Models.Mailbox> DelegateMailboxes
        {
            get { return _delegateMailboxes; }
        }

        public Infrastructure.Models.Mailbox ActivePadea
        {
            get { return _activePadea; }
        }
    }
}

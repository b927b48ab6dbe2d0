/*
 * Keeps the mailbox profile for the UI: the primary mailbox, the currently active mailbox, and an
 * observable list of delegate mailboxes. Initialise runs setup once: it builds the primary mailbox
 * from the service agent's display name, address and avatar, makes it active, and fills the
 * delegate list. It also subscribes so the delegate list is rebuilt whenever the authentication
 * state changes. Switching the active mailbox moves the Selected flag from the old mailbox to the
 * new one and raises ActivePadeaChanged with a navigation target, OnlineInbox by default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism;
using CommonServiceLocator;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// Shared MEF part, so all importers see the same active mailbox and delegate list.
    /// </summary>
    [Export(typeof(IProfileService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfileService : IProfileService, IRequireInitialisation
    {
        public event EventHandler<ActivePadeaChangedEventArgs> ActivePadeaChanged;

        private ObservableCollection<Mailbox> _delegateMailboxes = new ObservableCollection<Mailbox>();
        private Mailbox _activePadea;
        private Mailbox _primaryPadea;
        private bool _isInitialised;

        [ImportingConstructor]
        public ProfileService(IServiceAgent service)
        {
            ServiceAgent = service;
        }

        #region Properties

        public IMailApplication MailApplication => ServiceAgent.Instance.MailApplication;

        public Mailbox PrimaryPadea
        {
            get => _primaryPadea;
            set => _primaryPadea = value;
        }

        public Mailbox ActivePadea
        {
            get => _activePadea;
            // Clears Selected on the previous mailbox before setting it on the new one; the first
            // assignment has no previous mailbox to clear.
            set
            {
                if (_activePadea != null)
                {
                    _activePadea.Selected = false;
                }
                value.Selected = true;
                _activePadea = value;
            }
        }

        /// <summary>
        /// The setter swaps the instance, and CreateDelegateList clears and refills whichever
        /// instance is current, so code holding the old collection no longer sees updates.
        /// </summary>
        public ObservableCollection<Mailbox> DelegateMailboxes
        {
            get => _delegateMailboxes;
            set => _delegateMailboxes = value;
        }

        private IServiceAgent ServiceAgent { get; set; }
        private IAuthenticationService AuthenticationService { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The event is raised after the property changes, so handlers read the new ActivePadea.
        /// </summary>
        public void ChangeActiveMailbox(Mailbox mailbox)
        {
            ActivePadea = mailbox;
            ActivePadeaChanged?.Invoke(this, new ActivePadeaChangedEventArgs(ActivePadea, MenuNames.OnlineInbox));
        }

        public void ChangeActiveMailboxToPrimary()
        {
            ChangeActiveMailboxToPrimary(MenuNames.OnlineInbox);
        }

        /// <summary>
        /// navigationParameters are passed through unchanged to the event arguments.
        /// </summary>
        public void ChangeActiveMailboxToPrimary(MenuNames navigationTarget, params object[] navigationParameters)
        {
            ActivePadea = PrimaryPadea;
            ActivePadeaChanged?.Invoke(this, new ActivePadeaChangedEventArgs(ActivePadea, navigationTarget, navigationParameters));
        }

        /// <summary>
        /// Once setup completes, repeat calls do nothing; the flag is set only at the end of setup.
        /// </summary>
        public virtual void Initialise(object data = null)
        {
            if (_isInitialised)
            {
                return;
            }

            // Resolved from the service locator at initialisation time, not injected through the
            // constructor.
            AuthenticationService = ServiceLocator.Current.GetInstance<IAuthenticationService>();

            AuthenticationService.AuthenticationStateChanged += (obj, args) =>
            {
                CreateDelegateList();
            };

            UpdateProfileInformation();

            _isInitialised = true;
        }

        private void UpdateProfileInformation()
        {
            // The primary mailbox passes true as the third Mailbox argument, while delegate
            // mailboxes pass false.
            PrimaryPadea = new Mailbox(new MailAddress(ServiceAgent.Instance.PrimaryExchangeDisplayName, ServiceAgent.Instance.PrimaryExchangeAddress),
                GetPrimaryUserAvatar(), true);
            ActivePadea = PrimaryPadea;

            CreateDelegateList();
        }

        private void CreateDelegateList()
        {
            // When the environment or its profile list is null, the current delegate list is left
            // as it is, not cleared.
            if (ServiceAgent.Instance.Environment?.AlternateUserProfiles != null)
            {
                // The collection is cleared and refilled on the UI thread; without a current
                // Application or dispatcher nothing happens.
                Application.Current?.Dispatcher?.Invoke(() =>
                {
                    DelegateMailboxes.Clear();
                    // Each alternate profile becomes a Mailbox with its name, address and avatar,
                    // making one avatar lookup per profile.
                    DelegateMailboxes.AddRange(
                        ServiceAgent.Instance.Environment.AlternateUserProfiles.ToList().ConvertAll(profile =>
                            new Mailbox(new MailAddress(profile.Name, profile.EmailAddress),
                                GetDelegateAvatar(profile.EmailAddress), false)));
                });
            }
        }

        /// <summary>
        /// Returns null when the service is not functional or has no avatar for the address, so a
        /// delegate Mailbox can be built without an image.
        /// </summary>
        private byte[] GetDelegateAvatar(string emailAddress)
        {
            if (ServiceAgent.Instance.IsServiceFunctional)
            {
                var avatar = ServiceAgent.Instance.GetDelegateAvatar(emailAddress);
                return avatar?.Image;
            }
            return null;
        }

        private byte[] GetPrimaryUserAvatar()
        {
            // Same rule as the delegate lookup: no image unless the service is functional and has
            // an avatar.
            if (ServiceAgent.Instance.IsServiceFunctional)
            {
                var avatar = ServiceAgent.Instance.PrimaryUserAvatar;
                return avatar?.Image;
            }
            return null;
        }

        #endregion Methods
    }
}

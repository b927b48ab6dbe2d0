using System;

using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Presentation model for SecureMessagePolicy.
    /// </summary>
    public class SecureMessagePolicyModel : ObservableBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="SecureMessagePolicyModel"/>.
        /// </summary>
        /// <param name="secureMessagePolicy">The <see cref="SecureMessagePolicy"/> instance.</param>
        public SecureMessagePolicyModel(SecureMessagePolicy secureMessagePolicy)
        {
            // The constructor throws before any property is set, so no partially built model is
            // created.
            if (secureMessagePolicy == null)
            {
                throw new ArgumentNullException(nameof(secureMessagePolicy));
            }
            // Description and Id are copied once. Later changes to the policy are not reflected,
            // and setting these properties does not write back to Policy.
            Description = secureMessagePolicy.Description;
            Id = secureMessagePolicy.Id;
            Policy = secureMessagePolicy;
            // ExpiryInDays has an internal setter and raises no change notification, unlike
            // Description, Id and IsSelected.
            ExpiryInDays = secureMessagePolicy.ExpiryInDays;
        }

        /// <summary>
        /// Gets the instance of <see cref="SecureMessagePolicy"/>.
        /// </summary>
        public SecureMessagePolicy Policy { get; private set; }

        /// <summary>
        /// Gets the description for the secure policy.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        /// <summary>
        /// Gets the id for the secure policy.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        /// <summary>
        /// Gets a value indicating which policy is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        /// <summary>
        /// Gets the number of days after the sent date at which the message expires.
        /// </summary>
        public int ExpiryInDays { get; internal set; }

        public override string ToString()
        {
            // Returns the description for display, which is null if the policy had none.
            return Description;
        }

        private string _description;

        private string _id;

        private bool _isSelected;
    }
}

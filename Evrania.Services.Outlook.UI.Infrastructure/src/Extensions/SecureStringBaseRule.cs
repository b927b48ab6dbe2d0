using System;
using System.Security;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// SecureStringBaseRule.
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.ObservableBase" />
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringRule" />
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.ObservableBase" />
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringRule" />
    public abstract class SecureStringBaseRule : ObservableBase, ISecureStringRule
    {
        /// <summary>
        /// Backing fields let SetProperty raise change notifications for UI binding.
        /// </summary>
        private string _description;

        private bool _isEnabled;

        /// <summary>
        /// Null means the rule has not been decided yet, for example for empty input.
        /// </summary>
        private bool? _isValidated;

        /// <summary>
        /// Initializes a new instance of the <see cref="SecureStringBaseRule"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="description">The description.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <exception cref="ArgumentNullException">
        /// key
        /// or
        /// description
        /// </exception>
        protected SecureStringBaseRule(string key, string description, bool isEnabled)
        {
            // Only null is rejected; empty keys and descriptions are accepted.
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (description == null) throw new ArgumentNullException(nameof(description));

            Key = key;
            Description = description;
            IsEnabled = isEnabled;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key { get; }

        /// <summary>
        /// Gets or sets the validators description.
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return _description; }
            // The description is set only by the constructor, but still raises a change
            // notification.
            private set { SetProperty(ref _description, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is validated.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is validated; otherwise, <c>false</c>.
        /// </value>
        public bool? IsValidated
        {
            get { return _isValidated; }
            set { SetProperty(ref _isValidated, value); }
        }
    }

    /// <summary>
    /// SecureStringBaseValidationRule.
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseRule" />
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringValidationRule" />
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseRule" />
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringValidationRule" />
    public abstract class SecureStringBaseValidationRule : SecureStringBaseRule , ISecureStringValidationRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecureStringBaseValidationRule"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="description">The description.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        protected SecureStringBaseValidationRule(string key, string description, bool isEnabled) : base(key, description, isEnabled)
        {
        }

        /// <summary>
        /// The validator method.
        /// </summary>
        /// <value>
        /// The is secure string valid.
        /// </value>
        public virtual Func<SecureString, bool?> IsSecureStringValid { get; protected set; }
    }
}

using System;
using System.Security;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// SecureStringBaseComparisonRule.
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseRule" />
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringComparisonRule" />
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseRule" />
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringComparisonRule" />
    public abstract class SecureStringBaseComparisonRule : SecureStringBaseRule, ISecureStringComparisonRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecureStringBaseComparisonRule"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="description">The description.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        protected SecureStringBaseComparisonRule(string key, string description, bool isEnabled) : base(key, description, isEnabled)
        {
        }

        /// <summary>
        /// The validator method.
        /// </summary>
        /// <value>The are secure string equal.</value>
        public virtual Func<SecureString, SecureString, bool?> AreSecureStringEqual { get; protected set; }
    }
}

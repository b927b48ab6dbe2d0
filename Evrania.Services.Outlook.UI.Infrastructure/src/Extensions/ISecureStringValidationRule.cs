using System;
using System.Security;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// Interface ISecureStringValidationRule.
    /// Implements the <see cref="ISecureStringRule" />
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringRule" />
    public interface ISecureStringValidationRule : ISecureStringRule
    {
        /// <summary>
        /// The validator method.
        /// </summary>
        /// <value>
        /// The is secure string valid.
        /// </value>
        Func<SecureString, bool?> IsSecureStringValid { get; }
    }
}

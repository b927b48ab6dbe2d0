using System;
using System.Security;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// Interface ISecureStringComparisonRule.
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringRule" />
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.ISecureStringRule" />
    public interface ISecureStringComparisonRule : ISecureStringRule
    {
        /// <summary>
        /// The validator method.
        /// </summary>
        /// <value>The are secure string equal.</value>
        Func<SecureString, SecureString, bool?> AreSecureStringEqual { get; }
    }
}

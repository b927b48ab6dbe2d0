/*
 * Defines a rule that checks whether two secure strings hold the same text, by setting
 * AreSecureStringEqual in the constructor.
 */
using System.Security;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// SecureStringEqualComparisonRule.
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseComparisonRule" />
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseComparisonRule" />
    public sealed class SecureStringEqualComparisonRule : SecureStringBaseComparisonRule
    {
        [SecurityCritical]
        public SecureStringEqualComparisonRule(string key, string description, bool isEnabled = true)
            : base(key, description, isEnabled)
        {
            // Yields null when either input is empty, which Validate stores in IsValidated and
            // AreAllRulesValidated treats as not passed. Otherwise it is true only when the
            // plain-text copies match character for character.
            AreSecureStringEqual = (s1, s2) =>
                s1.Length > 0 && s2.Length > 0
                    ? s1.Length > 0 && s2.Length > 0 && Equals(s1.ToUnsecureString(), s2.ToUnsecureString())
                    : (bool?)null;
        }
    }
}

using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// Class SecureStringExtensions. Some of the extension methods for <see cref="SecureString" /> class.
    /// </summary>
    public static class SecureStringExtensions
    {
        /// <summary>
        /// Converts the SecureString to an unsecure string representation.
        /// </summary>
        /// <param name="securePassword">The secure password.</param>
        /// <param name="allowEmpty">if set to <c>true</c> [allow empty].</param>
        /// <returns>System.String.</returns>
        /// <exception cref="System.ArgumentNullException">securePassword</exception>
        public static string ToUnsecureString(this SecureString securePassword, bool allowEmpty = false)
        {
            // With allowEmpty set, a null input returns null instead of throwing.
            if (securePassword == null && !allowEmpty)
                throw new ArgumentNullException(nameof(securePassword));
            if (securePassword == null)
                return null;
            // Starts at zero so the finally block has a defined value if the marshal call throws
            // before allocating.
            var unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                // Zeroes the unmanaged copy before freeing it so the plain text does not stay in
                // native memory; the returned managed string is not cleared.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        /// <summary>
        /// Converts a string to a SecureString representation.
        /// </summary>
        /// <param name="unsecurePassword">The unsecure password.</param>
        /// <returns>SecureString.</returns>
        public static SecureString ToSecureString(this string unsecurePassword)
        {
            var secureString = new SecureString();
            // Iterating a null string throws here; an empty string gives an empty SecureString.
            foreach (var c in unsecurePassword)
                secureString.AppendChar(c);
            return secureString;
        }

        /// <summary>
        /// Validates the specified validator.
        /// </summary>
        /// <param name="validator">The validator.</param>
        /// <param name="securePassword">The secure password.</param>
        /// <param name="secureOldPassword">The secure old password.</param>
        /// <param name="secureOtherPassword">The secure other password.</param>
        /// <exception cref="System.ArgumentNullException">validator</exception>
        public static void Validate(this SecureStringValidator validator, SecureString securePassword, SecureString secureOldPassword = null, SecureString secureOtherPassword = null)
        {
            if (validator == null)
                throw new ArgumentNullException(nameof(validator));

            // The similarity rule is switched off for the main pass so it cannot fail the check
            // before the other rules are known to pass.
            var diffRule = validator.Rules.FirstOrDefault(rule => rule is SecureStringSimilarityComparisonRule) as SecureStringSimilarityComparisonRule;
            if (diffRule != null)
                diffRule.IsEnabled = false;

            // The query is lazy, so rules enabled or disabled before the loop starts are taken
            // into account.
            var enabledRules = from r in validator.Rules where r.IsEnabled select r;
            foreach (var rule in enabledRules)
            {
                // A rule can match more than one branch below; the last matching branch sets
                // IsValidated.
                if (rule is ISecureStringValidationRule)
                    ((ISecureStringValidationRule)rule).IsValidated = ((ISecureStringValidationRule)rule).IsSecureStringValid(securePassword);
                if (secureOldPassword != null && rule is SecureStringSimilarityComparisonRule)
                    ((SecureStringSimilarityComparisonRule)rule).IsValidated = ((SecureStringSimilarityComparisonRule)rule).AreSecureStringEqual(securePassword, secureOldPassword);
                if (secureOtherPassword != null && rule is SecureStringEqualComparisonRule)
                    ((SecureStringEqualComparisonRule)rule).IsValidated = ((SecureStringEqualComparisonRule)rule).AreSecureStringEqual(securePassword, secureOtherPassword);
            }

            // The similarity check runs only when a similarity rule exists, an old password is given
            // and every other enabled rule has passed.
            if (diffRule == null || secureOldPassword == null || !validator.AreAllRulesValidated()) return;

            // Called only with a non-null secureOldPassword.
            diffRule.IsValidated = diffRule.AreSecureStringEqual(securePassword, secureOldPassword);
            // The rule stays disabled when it passes or cannot decide, and is shown as enabled
            // only when it fails.
            if (diffRule.IsValidated == false)
                diffRule.IsEnabled = true;
        }
    }
}

/*
 * Defines a rule that passes a secure string when a regular expression, given at construction,
 * matches its plain text.
 */
using System.Text.RegularExpressions;
using System;
using System.Security;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// SecureStringRegExValidationRule.
    /// Implements the <see cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseValidationRule" />
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Extensions.SecureStringBaseValidationRule" />
    public sealed class SecureStringRegExValidationRule : SecureStringBaseValidationRule
    {
        public Regex RegEx { get; }

        public string RegExString { get; }

        public SecureStringRegExValidationRule(string key, string description, string regExString, bool isEnabled = true)
            : base(key, description, isEnabled)
        {
            if (regExString == null)
                throw new ArgumentNullException(nameof(regExString));

            RegExString = regExString;
            // The pattern is compiled once here, so an invalid pattern throws ArgumentException
            // from the constructor rather than during validation.
            RegEx = new Regex(RegExString);

            IsSecureStringValid = submittedSecurePwd =>
            {
               // An empty input gives null rather than false. Otherwise IsMatch runs on a
               // plain-text copy: with the pattern "^(?=.*[a-z])", "ABc" gives true and "ABC"
               // gives false.
               return submittedSecurePwd.Length > 0
                    ? submittedSecurePwd.Length > 0 && RegEx.IsMatch(submittedSecurePwd.ToUnsecureString())
                    : (bool?)null;
            };
        }
    }
}

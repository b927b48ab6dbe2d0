using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Linq;
using System.Linq;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// A validator helper class to validate that a specific password is complex enough and conforms to our defined rules.
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.ObservableBase" />
    public class SecureStringValidator : ObservableBase
    {
        /// <summary>
        /// Replacing the whole collection raises a property change through SetProperty.
        /// </summary>
        private ObservableCollection<ISecureStringRule> _rules;

        /// <summary>
        /// The default regex expression to validate the password include at least one lowercase character.
        /// </summary>
        public const string RegexRuleIncludeAtLeastOneLowercaseCharacter = "^(?=.*[a-z])";

        /// <summary>
        /// The default regex expression to validate the password include at least one uppercase character.
        /// </summary>
        public const string RegexRuleIncludeAtLeastOneUppercaseCharacter = "^(?=.*[A-Z])";

        /// <summary>
        /// The default regex expression to validate the password include at least one numeric character.
        /// </summary>
        public const string RegexRuleIncludeAtLeastOneNumericCharacter = @"^(?=.*\d)";

        /// <summary>
        /// The default regex expression to validate the password include at least one special character.
        /// </summary>
        public const string RegexRuleIncludeAtLeastOneSpecialCharacter = @"^(?=.*[\(\)\{\}\[\]*+=/\-_<>?~&^%$£!@#$.;])";

        /// <summary>
        /// Gets or sets the registered validator rules.
        /// Gets or sets the rules.
        /// </summary>
        /// <value>The rules.</value>
        public ObservableCollection<ISecureStringRule> Rules
        {
            get { return _rules; }
            set { SetProperty(ref _rules, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecureStringValidator"/> class.
        /// </summary>
        public SecureStringValidator()
        {
            Rules = new ObservableCollection<ISecureStringRule>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecureStringValidator"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <exception cref="System.ArgumentNullException">rules</exception>
        public SecureStringValidator(IList<ISecureStringRule> rules) : this()
        {
            if (rules == null)
                throw new ArgumentNullException(nameof(rules));
            // AddRange on the collection comes from an imported extension namespace, not from
            // ObservableCollection itself.
            Rules.AddRange(rules);
        }

        /// <summary>
        /// Removes the specified key.
        /// </summary>
        /// <param name="key">The validator rule key.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"></exception>
        public void Remove(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            // Any uses Equals and the lookup below uses ==; for string keys both compare by value.
            if (!Rules.Any(r => Equals(r.Key, key)))
                throw new KeyNotFoundException(key);
            // Single throws if two rules share the key, so keys are expected to be unique.
            var rule = Rules.Where(r => r.Key == key).Single();
            if (rule != null)
                Rules.Remove(rule);
        }

        /// <summary>
        /// Enables the specified key.
        /// </summary>
        /// <param name="key">The validator rule key.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        /// <exception cref="System.Data.Linq.DuplicateKeyException"></exception>
        public void EnableRule(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            // A missing key raises DuplicateKeyException here, not KeyNotFoundException as in
            // Remove.
            if (!Rules.Any(r => Equals(r.Key, key)))
                throw new DuplicateKeyException(key);
            // Only the first rule with the key is changed when keys are repeated.
            Rules.Where(r => r.Key == key).Select(r => r).First().IsEnabled = true;
        }

        /// <summary>
        /// Disables the specified key.
        /// </summary>
        /// <param name="key">The validator rule key.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        /// <exception cref="System.Data.Linq.DuplicateKeyException"></exception>
        public void DisableRule(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            // A missing key raises DuplicateKeyException, the same as EnableRule.
            if (!Rules.Any(r => Equals(r.Key, key)))
                throw new DuplicateKeyException(key);

            Rules.Where(r => r.Key == key).Select(r => r).First().IsEnabled = false;
        }

        /// <summary>
        /// Determines whether every enabled rule has been validated.
        /// </summary>
        /// <returns><c>true</c> if all enabled rules are validated; otherwise, <c>false</c>.</returns>
        public bool AreAllRulesValidated()
        {
            // A disabled rule always counts as passed; an enabled rule with IsValidated null or
            // false fails the check.
            return Rules.All(rule => !rule.IsEnabled || rule.IsValidated == true);
        }
    }
}

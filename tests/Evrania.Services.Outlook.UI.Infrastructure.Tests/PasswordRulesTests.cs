using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Xunit;

namespace Evrania.Services.Outlook.UI.Infrastructure.Tests
{
    /// <summary>
    /// The new-password rules of the sign-in settings, built as the credential method builds them.
    /// </summary>
    public class PasswordRulesTests
    {
        private static SecureStringValidator CreateValidator()
        {
            return new SecureStringValidator(new List<ISecureStringRule>
            {
                new SecureStringRegExValidationRule("PasswordMinLength", "min", "^(?=.{12,})", true),
                new SecureStringRegExValidationRule("PasswordLowerChar", "lower", SecureStringValidator.RegexRuleIncludeAtLeastOneLowercaseCharacter, true),
                new SecureStringRegExValidationRule("PasswordUpperChar", "upper", SecureStringValidator.RegexRuleIncludeAtLeastOneUppercaseCharacter, true),
                new SecureStringRegExValidationRule("PasswordNumericChar", "digit", SecureStringValidator.RegexRuleIncludeAtLeastOneNumericCharacter, true),
                new SecureStringRegExValidationRule("PasswordSpecialChar", "special", SecureStringValidator.RegexRuleIncludeAtLeastOneSpecialCharacter, true),
                new SecureStringEqualComparisonRule("NewAndConfirmationPwdAreEqual", "equal", true),
                new SecureStringSimilarityComparisonRule("PasswordNotSimilarValid", "similar", false)
            });
        }

        /// <summary>Each case: the new, old and confirmation passwords, and the rules they break.</summary>
        [Theory]
        [InlineData("Winter-Garden42", "oldpass1", "Winter-Garden42", "")]
        [InlineData("short", "oldpass1", "shorter", "PasswordMinLength PasswordUpperChar PasswordNumericChar PasswordSpecialChar NewAndConfirmationPwdAreEqual")]
        [InlineData("Winter-Garden42", "Winter-Garden4", "Winter-Garden42", "PasswordNotSimilarValid")]
        public void RefusesEachBrokenRuleAndOnlyThose(string newPassword, string oldPassword, string confirmation, string broken)
        {
            var validator = CreateValidator();

            validator.Validate(newPassword.ToSecureString(), oldPassword.ToSecureString(), confirmation.ToSecureString());

            Assert.Equal(broken.Length == 0, validator.AreAllRulesValidated());
            Assert.Equal(broken.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries), validator.Rules.Where(r => r.IsValidated == false).Select(r => r.Key));
        }

        /// <summary>The password reset form has no old password to compare with.</summary>
        [Fact]
        public void AcceptsAGoodNewPasswordWithoutAnOldOne()
        {
            var validator = CreateValidator();

            validator.Validate("Winter-Garden42".ToSecureString(), null, "Winter-Garden42".ToSecureString());

            Assert.True(validator.AreAllRulesValidated());
        }
    }
}

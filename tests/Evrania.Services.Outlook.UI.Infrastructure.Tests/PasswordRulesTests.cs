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

        private static bool? Rule(SecureStringValidator validator, string key)
        {
            return validator.Rules.Single(r => r.Key == key).IsValidated;
        }

        [Fact]
        public void AcceptsAStrongConfirmedPasswordUnlikeTheOldOne()
        {
            var validator = CreateValidator();

            validator.Validate("Winter-Garden42".ToSecureString(), "oldpass1".ToSecureString(), "Winter-Garden42".ToSecureString());

            Assert.True(validator.AreAllRulesValidated());
            Assert.True(Rule(validator, "PasswordNotSimilarValid"));
        }

        [Fact]
        public void RefusesEachBrokenRule()
        {
            var validator = CreateValidator();

            validator.Validate("short".ToSecureString(), "oldpass1".ToSecureString(), "shorter".ToSecureString());

            Assert.False(validator.AreAllRulesValidated());
            Assert.False(Rule(validator, "PasswordMinLength"));
            Assert.True(Rule(validator, "PasswordLowerChar"));
            Assert.False(Rule(validator, "PasswordUpperChar"));
            Assert.False(Rule(validator, "PasswordNumericChar"));
            Assert.False(Rule(validator, "PasswordSpecialChar"));
            Assert.False(Rule(validator, "NewAndConfirmationPwdAreEqual"));
        }

        [Fact]
        public void RefusesANewPasswordTooLikeTheOldOne()
        {
            var validator = CreateValidator();

            validator.Validate("Winter-Garden42".ToSecureString(), "Winter-Garden4".ToSecureString(), "Winter-Garden42".ToSecureString());

            Assert.False(validator.AreAllRulesValidated());
            var similarity = validator.Rules.Single(r => r.Key == "PasswordNotSimilarValid");
            Assert.False(similarity.IsValidated);
            Assert.True(similarity.IsEnabled);
        }
    }
}

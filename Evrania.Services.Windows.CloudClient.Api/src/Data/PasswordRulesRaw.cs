/*
 * Carries password rules from the API: a minimum length, flags for lower-case, upper-case, numeric
 * and special characters, an expiry in days, and an auto-unlock flag. This type only binds JSON
 * keys and checks no password against them.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class PasswordRulesRaw
    {
        [DataMember(Name = "minPasswordLength")]
        public int PasswordMinLength { get; set; }

        [DataMember(Name = "passwordLowerChar")]
        public bool PasswordLowerChar { get; set; }

        [DataMember(Name = "passwordUpperChar")]
        public bool PasswordUpperChar { get; set; }

        [DataMember(Name = "passwordNumericChar")]
        public bool PasswordNumericChar { get; set; }

        [DataMember(Name = "passwordSpecialChar")]
        public bool PasswordSpecialChar { get; set; }

        /// <summary>
        /// An absent key reads as 0, the same as for PasswordMinLength.
        /// </summary>
        [DataMember(Name = "passwordExpirationDays")]
        public int PasswordExpirationDays { get; set; }

        [DataMember(Name = "passwordAutoUnlock")]
        public bool PasswordAutoUnlock { get; set; }
    }
}

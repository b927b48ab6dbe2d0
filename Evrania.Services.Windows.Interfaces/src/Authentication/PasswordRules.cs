/*
 * Holds a password policy as a data contract: a minimum length, four flags for required character
 * kinds, an expiration period in days and an auto-unlock flag. Each property travels under the
 * wire name in its DataMember attribute, such as minPasswordLength, so renaming a property keeps
 * the contract but editing a Name changes it. Setters are internal, so code outside this assembly
 * fills values only through the constructor or deserialization.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// PasswordRules
    /// </summary>
    [DataContract]
    public class PasswordRules
    {
        /// <summary>
        /// Default ctor needed for deserializing
        /// </summary>
        public PasswordRules()
        {
        }

        /// <summary>
        /// PasswordRules
        /// </summary>
        public PasswordRules(int passwordMinLength, bool passwordLowerChar, bool passwordUpperChar, bool passwordNumericChar, bool passwordSpecialChar, int passwordExpirationDays, bool passwordAutoUnlock)
        {
            // Values are stored exactly as passed, with no range check, so a zero or negative
            // minimum length or expiration period reaches readers unchanged.
            PasswordMinLength = passwordMinLength;
            // The four bool parameters sit side by side, so a call that swaps two of them still
            // compiles; named arguments keep them apart.
            PasswordLowerChar = passwordLowerChar;
            PasswordUpperChar = passwordUpperChar;
            PasswordNumericChar = passwordNumericChar;
            PasswordSpecialChar = passwordSpecialChar;
            PasswordExpirationDays = passwordExpirationDays;
            PasswordAutoUnlock = passwordAutoUnlock;
        }

        /// <summary>
        /// <see cref="PasswordRules#PasswordMinLength" />
        /// </summary>
        [DataMember(Name = "minPasswordLength")]
        public int PasswordMinLength { get; internal set; }

        /// <summary>
        /// <see cref="PasswordRules#PasswordLowerChar" />
        /// </summary>
        [DataMember(Name = "lowercaseRequired")]
        public bool PasswordLowerChar { get; internal set; }

        /// <summary>
        /// <see cref="PasswordRules#PasswordUpperChar" />
        /// </summary>
        [DataMember(Name = "uppercaseRequired")]
        public bool PasswordUpperChar { get; internal set; }

        /// <summary>
        /// <see cref="PasswordRules#PasswordNumericChar" />
        /// </summary>
        [DataMember(Name = "numericCharRequired")]
        public bool PasswordNumericChar { get; internal set; }

        /// <summary>
        /// <see cref="PasswordRules#PasswordSpecialChar" />
        /// </summary>
        [DataMember(Name = "specialCharRequired")]
        public bool PasswordSpecialChar { get; internal set; }

        /// <summary>
        /// <see cref="PasswordRules#PasswordExpirationDays" />
        /// </summary>
        [DataMember(Name = "expirationDays")]
        public int PasswordExpirationDays { get; internal set; }

        /// <summary>
        /// <see cref="PasswordRules#PasswordAutoUnlock" />
        /// </summary>
        [DataMember(Name = "autoUnlock")]
        public bool PasswordAutoUnlock { get; internal set; }
    }
}

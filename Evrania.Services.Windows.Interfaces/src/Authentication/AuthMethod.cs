using System;
using System.Runtime.Serialization;
using System.Text;

namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// AuthMethod
    /// </summary>
    [DataContract]
    public class AuthMethod
    {
        /// <summary>
        /// Password Param Key
        /// </summary>
        public const string PasswordParamKey = "password";

        /// <summary>
        /// Saml Key Param Key
        /// </summary>
        public const string SamlKeyParamKey = "samlKey";


        /// <summary>
        /// 2 step verification
        /// </summary>
        public const string VerificationcodeParamKey = "verificationCode";

        /// <summary>
        /// Realm Param Key
        /// </summary>
        public const string RealmParamKey = "realm";

        /// <summary>
        /// Test Mode
        /// </summary>
        public const string TestMode = "testmode";

        /// <summary>
        /// BASIC-CLOUD
        /// </summary>
        public const string BasicCloudAuthHeader = "BASIC-CLOUD";

        /// <summary>
        /// BASIC-AD
        /// </summary>
        public const string BasicAdAuthHeader = "BASIC-AD";

        /// <summary>
        /// Negotiate-WIA
        /// </summary>
        public const string NegotiateAuthHeader = "Negotiate-WIA";

        /// <summary>
        /// SAML
        /// </summary>
        public const string SingleSignOnAuthHeader = "SAML";

        /// <summary>
        /// AuthMethododType
        /// </summary>
        [DataMember]
        public AuthMethodType Type { get; private set; }


        /// <summary>
        /// Is there a cached credential?
        /// </summary>
        [DataMember]
        public bool? HasCachedCredential { get; set; }

        /// <summary>
        /// ExtraValue
        /// </summary>
        [DataMember]
        public string ExtraValue { get; private set; }

        /// <summary>
        /// Status
        /// </summary>
        [DataMember]
        public AuthMethodStatus AuthStatus { get; set; }

        /// <summary>
        /// AuthStatusExplanation
        /// </summary>
        [DataMember]
        public string AuthStatusExplanation { get; set; }

        /// <summary>
        /// Construct default auth status
        /// </summary>
        public AuthMethod()
        : this(AuthMethodType.None)
        {
        }

        /// <summary>
        /// Construct auth method status
        /// </summary>
        /// <param name="type"></param>
        public AuthMethod(AuthMethodType type)
            : this(type, AuthMethodStatus.Forbidden, null)
        {
        }

        /// <summary>
        /// Construct an auth method
        /// </summary>
        /// <param name="type"></param>
        /// <param name="extraValue"></param>
        public AuthMethod(AuthMethodType type, string extraValue)
        : this(type, AuthMethodStatus.Forbidden, extraValue)
        {
        }
        

        /// <summary>
        /// Construct auth method status
        /// </summary>
        /// <param name="type"></param>
        /// <param name="status"></param>
        public AuthMethod(AuthMethodType type, AuthMethodStatus status)
        : this(type, status, null)
        {
        }
        

        /// <summary>
        /// Construct auth method status object
        /// </summary>
        /// <param name="type"></param>
        /// <param name="status"></param>
        /// <param name="extraValue"></param>
        public AuthMethod(AuthMethodType type, AuthMethodStatus status, string extraValue)
        {
            // Through the constructor chain, no arguments gives type None, status Forbidden and
            // ExtraValue null. Every constructor that takes no status uses Forbidden.
            // HasCachedCredential stays null unless set.
            Type = type;
            AuthStatus = status;
            ExtraValue = extraValue;
        }

        /// <summary>
        /// Can this auth method have cached saved credentials?
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool CanHaveCredential(AuthMethodType type)
        {
            // Only None and BasicAd return true. Every other type, including any added later,
            // returns false.
            return type == AuthMethodType.None || type == AuthMethodType.BasicAd;
        }

        /// <summary>
        /// Print this object as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Type);
            // Example: type BasicAd, ExtraValue "corp", status Forbidden and no explanation give
            // "BasicAd (corp) : Forbidden". Without ExtraValue the result is "BasicAd: Forbidden".
            if (!string.IsNullOrWhiteSpace(ExtraValue) )
            {
                sb.Append(" (");
                sb.Append(ExtraValue);
                sb.Append(") ");
            }
            sb.Append(": ");
            sb.Append(AuthStatus);
            if (!string.IsNullOrWhiteSpace(AuthStatusExplanation))
            {
                sb.Append(" (");
                sb.Append(AuthStatusExplanation);
                sb.Append(")");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Is this object equal to another object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj == this)
            {
                return true;
            }
            // An exact type match is required, so a subclass instance never equals a plain
            // AuthMethod.
            if (GetType() != obj.GetType())
            {
                return false;
            }
            return Equals(obj as AuthMethod);
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash uses AuthStatus alone, which Equals also compares, so equal instances share
            // a hash. AuthStatus has a public setter, and changing it while the instance is in a
            // hash set or is a dictionary key loses the entry.
            return AuthStatus.GetHashCode();
        }

        /// <summary>
        /// Is this object equal to another object
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(AuthMethod other)
        {
            // The cast to object makes the null test a reference comparison.
            if ((object)other == null)
            {
                return false;
            }
            // Only AuthStatus and Type are compared. ExtraValue, HasCachedCredential and
            // AuthStatusExplanation are ignored, so two methods differing only in those compare
            // equal.
            if (AuthStatus != other.AuthStatus)
            {
                return false;
            }
            if (Type != other.Type)
            {
                return false;
            }
            return true;
        }
    }
}

/*
 * Reports the outcome of a test login. The main constructor turns a null auth state into one
 * needing credentials, splits a leading numeric code off the error text, and sets the two-step
 * flag from that code, the text or the global status. Login success is never kept on its own: it
 * is read back from AuthState each time.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// TestLoginResult
    /// </summary>
    [DataContract]
    public class TestLoginResult
    {
        /// <summary>
        /// Only a cache; the getter overwrites it on every read.
        /// </summary>
        private bool _loginSuccess;

        private const int TwoStepAuthenticationVerificationCode = 16;

        /// <summary>
        /// AuthState
        /// </summary>
        [DataMember]
        public AuthState AuthState { get; set; }

        /// <summary>
        /// DiscoverySuccess
        /// </summary>
        [DataMember]
        public bool DiscoverySuccess { get; set; }

        /// <summary>
        /// ErrorCode
        /// </summary>
        [DataMember]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Whether a 2 step verification code is required.
        /// </summary>
        [DataMember]
        public bool TwoStepAuthenticationVerificationCodeRequired { get; set; }

        /// <summary>
        /// LoginSuccess
        /// </summary>
        [DataMember]
        public bool LoginSucess
        {
            get
            {
                // Any value set earlier is ignored, so after setting true with a null AuthState
                // the getter still returns false.
                _loginSuccess = AuthState != null && AuthState.Succeeded; 
                return _loginSuccess;                    
            }
            set
            {
                _loginSuccess = value; 
            }
        }

        /// <summary>
        /// Error Code
        /// </summary>
        [DataMember]
        public string Error { get; set; }

        /// <summary>
        /// TestLoginResult
        /// </summary>
        /// <param name="authState"></param>
        /// <param name="discoverySuccess"></param>
        /// <param name="error"></param>
        public TestLoginResult(AuthState authState, bool discoverySuccess, string error = null)
        {
            if (authState == null)
            {
                // A non-null state keeps the GlobalStatus read in the check below from throwing.
                authState = new AuthState(GlobalAuthStatus.NeedCredential, new List<AuthMethod>());
            }
            AuthState = authState;
            DiscoverySuccess = discoverySuccess;
            LoginSucess = false;
            int errorCode;
            // For example "16Verification required" yields ErrorCode 16 and Error "Verification
            // required".
            Error = FilterLoginError(error, out errorCode);
            ErrorCode = errorCode;

            // The null check guards both error tests, while a VerificationCodeRequired status sets
            // the flag alone; the text test is a substring match, so code 116 also sets it.
            if (error != null && (errorCode == TwoStepAuthenticationVerificationCode || error.Contains(TwoStepAuthenticationVerificationCode.ToString())) ||
                authState.GlobalStatus == GlobalAuthStatus.VerificationCodeRequired)
            {
                TwoStepAuthenticationVerificationCodeRequired = true;
            }
        }

        /// <summary>
        /// TestLoginResult
        /// </summary>
        public TestLoginResult()
        {
            // Unlike the other constructor, this passes a null method list.
            AuthState = new AuthState(GlobalAuthStatus.NeedCredential, null);
            DiscoverySuccess = false;
            LoginSucess = false;
            Error = null;
            ErrorCode = 0;
            TwoStepAuthenticationVerificationCodeRequired = false;
        }

        private string FilterLoginError(string error, out int errorCode)
        {
            errorCode = 0;
            if (string.IsNullOrWhiteSpace(error))
            {
                return error;
            }

            // Only digits at the very start match, so "Error 12" gives no match, code 0 and the
            // text unchanged.
            var match = new Regex(@"^\d+").Match(error);
            var len = match.Length;
            if (len > 0)
            {
                var errorValue = error.Substring(0, len);
                if (!string.IsNullOrWhiteSpace(errorValue))
                {
                    // Digits beyond the int range fail to parse and leave the code 0, yet they are
                    // still stripped below.
                    int.TryParse(errorValue, out errorCode);
                }

                // Any separator after the digits stays, so "16 Denied" returns " Denied".
                return error.Substring(len);                
            }
            return error;
        }
    }
}

/*
 * Fault carrying an authentication state. Its ToString shows that state when one is set and
 * otherwise falls back to the default type name.
 */
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.Interfaces.Faults
{
    [DataContract]
    public class AuthenticationFault : MswFault
    {
        [DataMember]
        public AuthState AuthState { get; set; }

        public AuthenticationFault()
        {
        }

        /// <summary>
        /// Chains to the empty constructor, so the base Message stays null.
        /// </summary>
        public AuthenticationFault(AuthState state) : this()
        {
            AuthState = state;
        }

        public override string ToString()
        {
            if (AuthState == null)
            {
                return base.ToString();
            }
            return AuthState.ToString();
        }
    }
}

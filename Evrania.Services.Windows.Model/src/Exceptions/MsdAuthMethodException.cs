using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.Model.Exceptions
{
    /// <summary>
    /// One sign-in method failed; Method carries its type and the status it failed with.
    /// </summary>
    public class MsdAuthMethodException : MsdAuthException
    {
        public MsdAuthMethodException(AuthMethod method, string message) : base(message)
        {
            Method = method;
        }

        public AuthMethod Method { get; private set; }
    }
}

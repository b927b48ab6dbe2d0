using System;
using Evrania.Logging;
using Evrania.Windows.Security.Sspi;

namespace Evrania.Services.Outlook.Extension.Server
{
    /// <summary>
    /// The add-in's end of integrated (Negotiate) sign-in tunnelled through the local service: the service passes
    /// each challenge of the cloud here, and the token made under the user's own Windows identity goes back. A null
    /// challenge starts a new handshake for the realm.
    /// </summary>
    internal class TunnelledIntegratedAuthenticationAdapter : IDisposable
    {
        private readonly ILog _log = Log.Default.GetLogger<TunnelledIntegratedAuthenticationAdapter>();
        private SspiContext _context;

        public void TunnelledIntegratedAuthStep(string challenge, string realm, out string rchallenge, out bool completed)
        {
            if (challenge == null || _context == null)
            {
                Dispose();
                if (_log.IsDebugEnabled) _log.Debug("{0}: Tunnelled IWA, first token for realm {1}.", "AUTH", realm);

                _context = new SspiContext(Environment.UserName, realm);
                rchallenge = _context.TokenAsBase64;
                completed = false;
                return;
            }

            completed = !_context.ProcessSpnegoResponse(new SpnegoChallenge(Convert.FromBase64String(challenge)));
            rchallenge = _context.TokenAsBase64;
            if (_log.IsDebugEnabled) _log.Debug("{0}: Tunnelled IWA, step done, complete: {1}.", "AUTH", completed);

            if (completed)
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            if (_context != null)
            {
                _context.Dispose();
                _context = null;
            }
        }
    }
}

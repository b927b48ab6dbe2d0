/*
 * Lets the authentication service drive an integrated Windows handshake through an Outlook
 * callback. Each challenge and realm is forwarded unchanged, and the reply challenge and
 * completion flag come straight back through the out parameters. Id records the session the
 * adapter was created for.
 */
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Interfaces;

namespace Evrania.Services.Windows.Core.Application
{
	internal class TunnelledIntegratedAuthenticatorAdapter : ITunnelledIntergatedAuthenticator
	{
		public ClientSessionId Id { get; private set; }

		private readonly IOutlookCallback _oc;

		
		public TunnelledIntegratedAuthenticatorAdapter(IOutlookCallback oc, ClientSessionId sessionId)
		{
			if (oc == null) throw new System.ArgumentNullException("oc");

			_oc = oc;
			Id = sessionId;
		}

		public void TunneledIntegratedAuthCallback(string challenge, string realm, out string rchallenge, out bool completed)
		{
			_oc.TunnelledIntegratedAuthStep(challenge, realm, out rchallenge, out completed);
		}
	}
}

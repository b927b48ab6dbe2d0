/*
 * Stands in for user discovery using a fixed test host. Discovery returns that host with Active
 * Directory and OAuth2 as the offered methods. DiscoverAndCache marks the given service online and
 * returns the host without touching persistence or the session.
 */
using System;

namespace Evrania.Services.Windows.Core.Application.Mocks
{
	using System.Collections.Generic;
	using Evrania.Services.Windows.Interfaces.Data.Authentication;
	using Evrania.Services.Windows.Model;

	internal class MockedUserDiscovery : IUserDiscovery
	{
		public const string TestHost = "https://dev-api.test-host.example";

		public UserDiscoveryResponse DiscoverMsoServiceAddress(string mailbox)
		{
			return new UserDiscoveryResponse("IT", new Uri(TestHost),
				new List<AuthMethod>() { new AuthMethod(AuthMethodType.ActiveDirectory), new AuthMethod(AuthMethodType.OAuth2) });
		}

		public Uri DiscoverAndCache(IMsoService msoService, IPersistence persistence, ClientSessionId sessionId)
		{
			msoService.IsOnline = true;
			return new Uri(TestHost);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Xunit;

namespace Evrania.Services.Windows.Client.Tests
{
    public class OutlookServiceClientTests
    {
        [Fact]
        public void EachCallCarriesTheSessionHeaders()
        {
            using (var service = new InProcessOutlookService())
            {
                var client = new OutlookServiceClient("ws-1", "me@example.com", true, true, false);
                try
                {
                    service.Attach(client);

                    client.Service.Ping();
                    client.Service.Ping();

                    var pings = service.Calls.Where(c => c.Operation == "Ping").ToList();
                    Assert.True(pings.Count >= 3); // the first use pings both channels, then the call itself
                    foreach (var call in pings)
                    {
                        Assert.Equal("ws-1", call.Headers["mcs-workspace-id"]);
                        Assert.Equal("me@example.com", call.Headers["mcs-padea"]);
                        Assert.Equal("True", call.Headers["mcs-iscem"]);
                        Assert.Equal("True", call.Headers["mcs-indomain"]);
                        Assert.Equal(System.Diagnostics.Process.GetCurrentProcess().Id.ToString(), call.Headers["mcs-process-id"]);
                    }
                    Assert.Equal(pings.Count, pings.Select(c => c.Headers["mcs-request-id"]).Distinct().Count());
                }
                finally
                {
                    InProcessOutlookService.Release(client);
                }
            }
        }

        [Fact]
        public void RaisesConnectionStateChangedOnConnectAndDisconnect()
        {
            using (var service = new InProcessOutlookService())
            {
                var authState = new AuthState(new List<AuthMethod>(), AuthMethodType.Password, GlobalAuthStatus.Granted);
                service.Returns["GetMcAuthenticationState"] = args => authState;
                var client = new OutlookServiceClient("ws-1", "me@example.com", false, false, false);
                var states = new List<ConnectionState>();
                client.ConnectionStateChanged += (s, e) => { lock (states) states.Add(e); };
                try
                {
                    service.Attach(client);

                    client.AuthenticateMcService();

                    Assert.Equal(ConnectionStateEventType.ConnectionEstablished, states.Single().ConnectionStateEventType);
                    Assert.Equal(GlobalAuthStatus.Granted, client.AuthState.GlobalStatus);

                    InProcessOutlookService.DropConnection(client);

                    Assert.Equal(2, states.Count);
                    Assert.Equal(ConnectionStateEventType.Disconnected, states[1].ConnectionStateEventType);
                    Assert.False(client.IsOpen);
                    Assert.Same(client.AuthState, states[1].AuthState);
                }
                finally
                {
                    InProcessOutlookService.Release(client);
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// The method list is copied when the response is built, so later changes to the caller's
    /// sequence do not show here. A null list stays null.
    /// </summary>
    public sealed class UserDiscoveryResponse
    {
        public UserDiscoveryResponse(string gridName, Uri gridUri, IEnumerable<AuthMethod> methods)
        {
            GridName = gridName;
            ServiceUri = gridUri;
            AuthMethods = (methods == null) ? null : new List<AuthMethod>(methods);
        }

        /// <summary>
        /// Get the name of the grid the user was discovered on.
        /// </summary>
        public string GridName { get; private set; }

        /// <summary>
        /// Get the endpoint of the discovered grid.
        /// </summary>
        public Uri ServiceUri { get; private set; }

        /// <summary>
        /// Get the authentication methods offered for the user.
        /// </summary>
        public ICollection<AuthMethod> AuthMethods { get; private set; }

        public override string ToString()
        {
            // The method strings are joined with no separator.
            var text = string.Format("grid: {0}, endpoint: {1}, methods: ", GridName, ServiceUri);
            if (AuthMethods != null)
            {
                foreach (var method in AuthMethods)
                    text += method.ToString();
            }
            return text;
        }
    }
}

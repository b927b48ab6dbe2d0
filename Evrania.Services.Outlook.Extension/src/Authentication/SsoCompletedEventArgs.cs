/*
 * Event data carrying a SAML key from single sign-on; Success is true exactly when that key is not
 * null, empty or whitespace.
 */
using System;

namespace Evrania.Services.Outlook.Extension.Authentication
{
    public class SsoCompletedEventArgs : EventArgs
    {
        public string SamlKey { get; private set; }

        public bool Success { get; private set; }

        public SsoCompletedEventArgs(string samlKey)
        {
            SamlKey = samlKey;
            Success = !string.IsNullOrWhiteSpace(SamlKey);
        }
    }
}

// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>
    /// Single sign-on for the users whose sign-in method is "SAML": the probe names the identity
    /// provider, a plain provider page (this server's /sso/idp) signs the user in with the
    /// password it holds and sends the browser to the result page with a SAML key, and
    /// get-saml-response turns that key into a binding.
    /// </summary>
    internal static class SsoHandlers
    {
        public static void Register(CloudApiServer s)
        {
            s.Add("POST", "/api/login/get-saml-response", SamlResponse, true);
            s.Add("GET", "/sso/idp", ProviderPage);
            s.Add("POST", "/sso/idp", ProviderSignIn);
            s.Add("GET", "/sso/result", ResultPage);
        }

        /// <summary>
        /// POST /api/login/login with "Authorization: SAML" and {"data":[{"username"}]}: for a single
        /// sign-on user, 401 "0021" whose fail key holds the provider's page (idpUrl) and the page
        /// the provider sends the browser back to (samlResultPostTarget); others are refused.
        /// </summary>
        public static Reply Probe(Call c)
        {
            var user = c.Store.FindUser((string)c.First["username"]);
            if (user == null || !user.AuthMethods.Contains("SAML"))
            {
                throw new ApiException(400, "err_sso_not_configured", "0400 No enterprise is configured with single sign-on for this domain");
            }

            var baseUri = c.Server.BaseUri.AbsoluteUri;
            throw new ApiException(401, "err_sso_required", "0021 Sign in at the identity provider", new JObject
            {
                ["idpUrl"] = baseUri + "sso/idp?user=" + Uri.EscapeDataString(user.Email),
                ["samlResultPostTarget"] = baseUri + "sso/result"
            });
        }

        /// <summary>The provider's sign-in form, for the user named in the query.</summary>
        private static Reply ProviderPage(Call c)
        {
            return Reply.Html("<html><head><title>Loopback identity provider</title></head><body>"
                + "<form method=\"post\" action=\"/sso/idp\">"
                + "<input name=\"user\" value=\"" + WebUtility.HtmlEncode(c.Query("user") ?? string.Empty) + "\"/>"
                + "<input name=\"password\" type=\"password\"/>"
                + "<input type=\"submit\" value=\"Sign in\"/></form></body></html>");
        }

        /// <summary>
        /// The posted form: a single sign-on user with the password held here gets a new SAML key,
        /// and the browser goes to the result page with "?status=true&amp;key=…"; otherwise a page
        /// titled "401" (which the add-in's sign-in view reads as invalid credentials).
        /// </summary>
        private static Reply ProviderSignIn(Call c)
        {
            var user = c.Store.FindUser(c.Form("user"));
            if (user == null || !user.AuthMethods.Contains("SAML") || user.Password != c.Form("password"))
            {
                return Reply.Html("<html><head><title>HTTP 401 - Sign-in refused</title></head><body>Unknown user or wrong password.</body></html>", 401);
            }

            var key = CloudStore.NewSecret(24);
            c.Store.SamlKeys[key] = user.Email;
            c.Server.Say("SAML key issued for {0}", user.Email);
            return Reply.Redirect(c.Server.BaseUri.AbsoluteUri + "sso/result?status=true&key=" + key);
        }

        /// <summary>Where the provider sends the browser; the add-in reads the key from the address.</summary>
        private static Reply ResultPage(Call c)
        {
            return Reply.Html("<html><head><title>Signed in</title></head><body>You are signed in; this window can be closed.</body></html>");
        }

        /// <summary>
        /// "Authorization: SAML", {"data":[{"username","key"}]}: a key the provider issued to that
        /// user (each key once) gives a binding.
        /// </summary>
        private static Reply SamlResponse(Call c)
        {
            var user = c.Store.FindUser((string)c.First["username"]);
            var key = (string)c.First["key"] ?? string.Empty;
            if (user == null || !c.Store.SamlKeys.TryGetValue(key, out var email) || email != user.Email)
            {
                throw new ApiException(401, "err_saml_key_invalid", "0003 Invalid or used SAML key");
            }

            c.Store.SamlKeys.Remove(key);
            return Reply.V2(LoginHandlers.BindingItem(c.Store.IssueBinding(user.Email, true), user, "one_step"));
        }
    }
}

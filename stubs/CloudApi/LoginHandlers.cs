// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>Discovery, sign-in bindings, logout, the version check and the cloud password
    /// reset (the unsigned and the /api/login calls).</summary>
    internal static class LoginHandlers
    {
        public static void Register(CloudApiServer s)
        {
            s.Add("POST", "/api/login/discover-authentication", Discover, true);
            s.Add("POST", "/api/login/login", Login, true);
            s.Add("POST", "/api/login/reset-binding", Login, true);
            s.Add("POST", "/api/login/submit-verification-code", SubmitVerificationCode, true);
            s.Add("POST", "/api/login/logout", Logout, true);
            s.Add("POST", "/api/login/reset-otp", ResetOtp, true);
            s.Add("POST", "/api/api-gateway/get-app-version-info", AppVersion, true);
            s.Add("POST", "/api/login/reset-password/request", ResetRequest, true);
            s.Add("POST", "/api/login/reset-password/validate-captcha-response", ResetValidateCaptcha, true);
            s.Add("POST", "/api/login/reset-password/send-notification", ResetSendNotification, true);
            s.Add("POST", "/api/login/reset-password/send-confirmation", ResetSendConfirmation, true);
            s.Add("POST", "/api/login/reset-password/reset", ResetPassword, true);
        }

        /// <summary>Where the user's account lives: this server, and the sign-in methods it takes.</summary>
        private static Reply Discover(Call c)
        {
            var address = (string)c.First["emailAddress"];
            var user = c.Store.FindUser(address);
            if (user == null)
            {
                throw ApiException.ItemFailure("err_domain_not_managed", "0003 Domain not managed on this grid: " + address, new JObject { ["emailAddress"] = address });
            }

            var baseUri = c.Server.BaseUri.AbsoluteUri;
            return Reply.V2(new JObject
            {
                ["emailAddress"] = address,
                ["emailToken"] = CloudStore.Sha256(Encoding.UTF8.GetBytes(user.Email)),
                ["region"] = new JObject
                {
                    ["api"] = baseUri,
                    ["name"] = "loopback",
                    ["code"] = "LB",
                    ["adminConsole"] = baseUri + "admin",
                    ["mpp"] = baseUri + "mpp"
                },
                ["authenticate"] = new JArray(user.AuthMethods)
            });
        }

        /// <summary>The login reply item (ApiV2LoginResponseRaw) of a binding.</summary>
        internal static JObject BindingItem(CloudBinding b, CloudUser user, string bindingType)
        {
            return new JObject
            {
                ["accessKey"] = b.AccessKey,
                ["secretKey"] = b.SecretKey,
                ["bindingType"] = bindingType,
                ["username"] = user.Email,
                ["primaryEmailAddress"] = user.Email,
                ["duration"] = b.Duration.ToString(),
                ["extendOnValidate"] = "false",
                ["verificationCodeDeliveryMethod"] = bindingType != "first_step" ? null : "1",
                ["verificationCodeDeliveryAddress"] = bindingType != "first_step" ? null : Mask(user.Email)
            };
        }

        private static string Mask(string email)
        {
            var at = email.IndexOf('@');
            return at <= 1 ? email : email[0] + new string('*', at - 1) + email.Substring(at);
        }

        /// <summary>
        /// POST /api/login/login with "Authorization: BASIC-CLOUD|BASIC-AD base64(user:password)":
        /// checks the stored password. A user with a verification code gets 401 "0016" whose fail
        /// key is a first-step binding to submit the code on; others get a verified binding
        /// (bindingType "two_step") at once. "Authorization: SAML" is the single sign-on probe
        /// (SsoHandlers.Probe). Signed by an existing binding instead (a refresh, and
        /// /api/login/reset-binding, also of an expired binding): new keys for that binding's user.
        /// </summary>
        private static Reply Login(Call c)
        {
            var auth = c.Header("Authorization") ?? string.Empty;
            var scheme = auth.Split(' ')[0];
            if (scheme == "BASIC-CLOUD" || scheme == "BASIC-AD")
            {
                string userName, password;
                try
                {
                    var decoded = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(scheme.Length).Trim()));
                    var colon = decoded.IndexOf(':');
                    userName = colon < 0 ? decoded : decoded.Substring(0, colon);
                    password = colon < 0 ? string.Empty : decoded.Substring(colon + 1);
                }
                catch (FormatException)
                {
                    throw new ApiException(400, "err_missing_credentials", "0001 Missing credentials");
                }

                var user = c.Store.FindUser(userName);
                if (user == null || !user.AuthMethods.Contains(scheme) || user.Password != password)
                {
                    if (user != null)
                    {
                        user.FailedLogins++;
                    }

                    throw new ApiException(401, "err_invalid_credentials", "0003 Invalid user name or password");
                }

                if (user.Disabled)
                {
                    throw new ApiException(401, "err_account_disabled", "0011 Account disabled");
                }

                if (user.VerificationCode != null)
                {
                    var pending = c.Store.IssueBinding(user.Email, false);
                    c.Server.Say("Verification code for {0}: {1}", user.Email, user.VerificationCode);
                    throw new ApiException(401, "err_two_step_required", "0016 Verification code required", BindingItem(pending, user, "first_step"));
                }

                return Reply.V2(BindingItem(c.Store.IssueBinding(user.Email, true), user, "two_step"));
            }

            if (scheme == "SAML")
            {
                return SsoHandlers.Probe(c);
            }

            var old = c.Binding(evenExpired: true);
            old.Revoked = true;
            var renewed = c.Store.IssueBinding(old.Email, true);
            return Reply.V2(BindingItem(renewed, c.Store.RequireUser(old.Email), "two_step"));
        }

        /// <summary>Second step: signed with the first-step binding, body {"data":[{"code"}]}.</summary>
        private static Reply SubmitVerificationCode(Call c)
        {
            var pending = c.Binding(verified: false);
            var user = c.Store.RequireUser(pending.Email);
            if (pending.Verified)
            {
                throw new ApiException(400, "err_already_verified", "0014 Invalid Parameter: binding already verified");
            }

            if ((string)c.First["code"] != user.VerificationCode)
            {
                throw new ApiException(401, "err_invalid_code", "0024 Invalid verification code", BindingItem(pending, user, "first_step"));
            }

            pending.Revoked = true;
            return Reply.V2(BindingItem(c.Store.IssueBinding(user.Email, true), user, "two_step"));
        }

        private static Reply Logout(Call c)
        {
            c.Binding(verified: false).Revoked = true;
            return Reply.V2();
        }

        private static Reply ResetOtp(Call c)
        {
            var caller = c.User;
            var target = c.Store.FindUser((string)c.First["emailAddress"]) ?? caller;
            if (target != caller && !c.Store.CanAccess(caller, target.Email))
            {
                throw new ApiException(403, "err_not_permitted", "0002 Operation not permitted");
            }

            target.OtpResets++;
            return Reply.V2(new JObject { ["emailAddress"] = target.Email });
        }

        /// <summary>The version check: a client older than MinimumAppVersion is refused with 403
        /// "0018".</summary>
        private static Reply AppVersion(Call c)
        {
            Version.TryParse(c.Header("x-mc-app-version") ?? string.Empty, out var version);
            Version.TryParse(c.Store.MinimumAppVersion, out var minimum);
            if (version != null && minimum != null && version < minimum)
            {
                throw new ApiException(403, "err_client_update_required", "0018 Client update required: version " + minimum + " or later");
            }

            return Reply.V2(new JObject { ["message"] = null, ["allowed"] = true, ["showMessage"] = false });
        }

        // Cloud password reset: request -> captcha -> notification (a reset code is "sent") ->
        // confirmation of the code -> reset. Each step answers a new token that the next one sends.

        private static CloudPasswordReset ResetStep(Call c, string expectedStage)
        {
            var item = c.First;
            var email = (string)item["emailAddress"];
            if (!c.Store.PasswordResets.TryGetValue(email ?? string.Empty, out var reset) || reset.Token != (string)item["token"])
            {
                throw ApiException.ItemFailure("err_token_invalid", "0014 Invalid Parameter: reset token", item);
            }

            if (reset.Stage != expectedStage)
            {
                throw ApiException.ItemFailure("err_wrong_step", "0014 Invalid Parameter: reset step out of order", item);
            }

            return reset;
        }

        private static Reply ResetRequest(Call c)
        {
            var email = (string)c.First["emailAddress"];
            var user = c.Store.FindUser(email);
            if (user == null || !user.CanChangePassword)
            {
                throw ApiException.ItemFailure("err_reset_not_allowed", "0002 Not allowed to change password", c.First);
            }

            var reset = new CloudPasswordReset
            {
                Email = email,
                Token = CloudStore.NewSecret(16),
                Captcha = CloudStore.NewDigits(5),
                Stage = "requested"
            };
            c.Store.PasswordResets[email] = reset;
            return Reply.V2(new JObject { ["token"] = reset.Token, ["captcha"] = Convert.ToBase64String(Captcha.Render(reset.Captcha)) });
        }

        private static Reply ResetValidateCaptcha(Call c)
        {
            var reset = ResetStep(c, "requested");
            if ((string)c.First["captcha"] != reset.Captcha)
            {
                reset.Captcha = CloudStore.NewDigits(5);
                throw ApiException.ItemFailure("err_captcha_invalid", "0014 Invalid Parameter: captcha does not match", c.First);
            }

            reset.Stage = "captcha-ok";
            reset.Token = CloudStore.NewSecret(16);
            return Reply.V2(new JObject { ["token"] = reset.Token, ["notificationType"] = "EMAIL" });
        }

        private static Reply ResetSendNotification(Call c)
        {
            var reset = ResetStep(c, "captcha-ok");
            reset.NotificationType = (string)c.First["notificationType"];
            reset.ResetCode = CloudStore.NewDigits(6);
            reset.Stage = "notified";
            reset.Token = CloudStore.NewSecret(16);
            c.Server.Say("Password reset code for {0}: {1}", reset.Email, reset.ResetCode);
            return Reply.V2(new JObject { ["token"] = reset.Token });
        }

        private static Reply ResetSendConfirmation(Call c)
        {
            var reset = ResetStep(c, "notified");
            if ((string)c.First["resetCode"] != reset.ResetCode)
            {
                throw ApiException.ItemFailure("err_reset_code_invalid", "0014 Invalid Parameter: reset code does not match", c.First);
            }

            reset.Stage = "confirmed";
            reset.Token = CloudStore.NewSecret(16);
            var rules = c.Store.PasswordRules;
            return Reply.V2(new JObject
            {
                ["token"] = reset.Token,
                ["passwordRules"] = new JObject
                {
                    ["minPasswordLength"] = rules.MinLength,
                    ["lowercaseRequired"] = rules.Lower,
                    ["uppercaseRequired"] = rules.Upper,
                    ["numericCharRequired"] = rules.Numeric,
                    ["specialCharRequired"] = rules.Special,
                    ["expirationDays"] = rules.ExpirationDays,
                    ["autoUnlock"] = rules.AutoUnlock
                }
            });
        }

        private static Reply ResetPassword(Call c)
        {
            var reset = ResetStep(c, "confirmed");
            if ((string)c.First["resetCode"] != reset.ResetCode)
            {
                throw ApiException.ItemFailure("err_reset_code_invalid", "0014 Invalid Parameter: reset code does not match", c.First);
            }

            var newPassword = (string)c.First["newPassword"];
            var lack = c.Store.PasswordRules.Check(newPassword);
            if (lack != null)
            {
                throw ApiException.ItemFailure("err_password_not_complex", "0155 Password not complex enough: needs " + lack, c.First);
            }

            var user = c.Store.RequireUser(reset.Email);
            user.Password = newPassword;
            c.Store.PasswordResets.Remove(reset.Email);

            return Reply.V2(new JObject { ["token"] = null, ["status"] = "SUCCESS" });
        }
    }
}

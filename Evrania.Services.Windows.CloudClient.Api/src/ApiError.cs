namespace Evrania.Services.Windows.CloudClient.Api
{
    // ReSharper disable IdentifierTypo
    // ReSharper disable InconsistentNaming
    public static class ApiError
    {
        /// <summary>
        /// The subcode values are only unique within one status group. For example, 12 means
        /// RequestDateSkewed here, TooManyBindings under Forbidden and RemoteWipeRequested under
        /// Unauthorized.
        /// </summary>
        public struct BadRequest
        {
            /// <summary>
            /// The numbers are not contiguous, so they must match what the service returns exactly.
            /// Do not renumber them or rely on their order.
            /// </summary>
            public enum Subcode
            {
                MissingCredentials = 1,
                NotAllowedToChangePassword = 2,
                InvalidSearchXml = 4,
                RequestDateSkewed = 12,
                InvalidPasswordField = 117,
                CannotReuseOldPassword = 149,
                PasswordNotComplexEnough = 155,
                // Names the callers use; "A = B" names the existing value B.
                MissingCredential = MissingCredentials
            }
        }

        public struct Forbidden
        {
            public enum Subcode
            {
                OperationNotPermitted = 2,
                PasswordExpired = 9,
                TooManyBindings = 12,
                AccessKeyExpired = 1,
                AccessKeyMissing = 3,
                AccessKeyNotFoundOrInvalid = 4
            }
        }

        public struct NotFound
        {
            public enum Subcode
            {
                DomainNotManagedOnGrid = 3,
                // The account's domain is not on the grid asked.
                AccountNotFound = DomainNotManagedOnGrid
            }
        }

        public struct Unauthorized
        {
            public enum Subcode
            {
                InvalidCredentials = 3,
                InvalidSignature = 4,
                AccessKeyCannotBeRefreshed = 8,
                NotFromValidIp = 9,
                AccountLocked = 10,
                /// <summary>
                /// Callers reference this member name as written, so renaming it would break them.
                /// </summary>
                AccoundDisabled = 11,
                RemoteWipeRequested = 12,
                TwoStepVerificationCodeSent = 13,
                AdministratorChangedLoginMethod = 17,
                // Access key errors: 0001 is ApiHeaders.ExpiredBindingCode.
                AccessKeyExpired = 1,
                AccessKeyNotFoundOrInvalid = 2,
                PasswordExpired = 14,
                // Names the callers use; "A = B" names the existing value B.
                AccountDisabled = AccoundDisabled,
                LoginMethodChanged = AdministratorChangedLoginMethod
            }
        }
    }
}

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    /// <summary>
    /// Subcodes of a failed login (the four digits that start the status description), by the
    /// status they come with; a number means something only within its status. Where ApiError
    /// names the same failure, the number is ApiError's.
    /// </summary>
    public enum FailureSubCodes
    {
        // 400
        InvalidSingleSignOn = 3,

        // 401
        InvalidPassword = ApiError.Unauthorized.Subcode.InvalidCredentials,
        CannotFindUserInActiveDirectory = 5,
        UserNotFound = 6,
        AccessDenied = ApiError.Unauthorized.Subcode.NotFromValidIp,
        UserTemporaryLock = ApiError.Unauthorized.Subcode.AccountLocked,
        UserAccountDisabled = ApiError.Unauthorized.Subcode.AccoundDisabled,

        // 403
        NoAccess = ApiError.Forbidden.Subcode.OperationNotPermitted,
        BlockedInternationally = 10,

        // 404
        InvalidReference = 1
    }
}

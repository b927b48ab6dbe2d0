/*
 * Maps security status names to their numeric result codes, grouping plain success, success that
 * needs further steps, and errors.
 */
namespace Evrania.Windows.Security.Sspi
{
    /// <summary>
    /// The long backing type lets codes above int's maximum, such as 0x80090300, be written as
    /// positive literals.
    /// </summary>
    internal enum SecurityStatus : long
    {
        SEC_E_OK = 0,
        SEC_I_COMPLETE_AND_CONTINUE = 0x00090314,
        SEC_I_COMPLETE_NEEDED = 0x00090313,
        SEC_I_CONTINUE_NEEDED = 0x00090312,
        SEC_E_INSUFFICIENT_MEMORY = 0x80090300,
        SEC_E_INTERNAL_ERROR = 0x80090304,
        SEC_E_INVALID_HANDLE = 0x80090301,
        SEC_E_INVALID_TOKEN = 0x80090308,
        SEC_E_LOGON_DENIED = 0x8009030C,
        SEC_E_NO_AUTHENTICATING_AUTHORITY = 0x80090311,
        SEC_E_NO_CREDENTIALS = 0x8009030E,
        SEC_E_TARGET_UNKNOWN = 0x80090303,
        SEC_E_UNSUPPORTED_FUNCTION = 0x80090302,
        SEC_E_WRONG_PRINCIPAL = 0x80090322,
    }
}

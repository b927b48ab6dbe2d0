namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum TrustedSenderResult
    {
        Ok,
        AddTrustedSenderBlocked,
        AddTrustedInvalidParameter,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Error,
        AlreadyAddedBySomeoneElse,
        OtherSingleItemFailure,
        Success = Ok,
        SenderBlocked = AddTrustedSenderBlocked,
        SenderInvalid = AddTrustedInvalidParameter
    }

}

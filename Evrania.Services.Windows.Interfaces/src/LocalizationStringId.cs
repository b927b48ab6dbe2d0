namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Each comment gives the default and the English text for that id in a table; Default is 0.
    /// </summary>
    public enum LocalizationStringId
    {
        /// <summary>
        /// |Default    |Default Value|
        /// |english    |Default Value|
        /// </summary>
        Default,

        //AuthState strings
        /// <summary>
        /// |Default    |No credentials were supplied and Evrania cannot determine how to authenticate you.          |
        /// |english    |No credentials were supplied and Evrania cannot determine how to authenticate you.         |
        /// </summary>
        AuthState_NoCredentialsWereSupplied,

        /// <summary>
        /// |Default    |Some authentication credentials are invalid and some have not been supplied.                 |
        /// |english    |Some authentication credentials are invalid and some have not been supplied.                 |
        /// </summary>
        AuthState_SomeCredentialsAreInvalidAndOtherArentSupplied,

        /// <summary>
        /// |Default    |Some authentication credentials are invalid and those that are valid are not recognised as belonging to this account.|
        /// |english    |Some authentication credentials are invalid and those that are valid are not recognised as belonging to this account.|
        /// </summary>
        AuthState_SomeCredentialsAreInvalid,

        /// <summary>
        /// |Default    |Not all credentials were supplied and Evrania could not determine how to authenticate you based on those provided.|
        /// |english    |Not all credentials were supplied and Evrania could not determine how to authenticate you based on those provided.|
        /// </summary>
        AuthState_SomeCredentialsWereNotSupplied,

        // Names the callers in the other parts use; "A = B" names the existing value B.
        AuthenticationWarning_LoginMethodChanged,
        None = Default
    }
}

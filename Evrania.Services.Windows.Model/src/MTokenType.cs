namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Type of message token. Unknown is 0, so it is the default.
    /// </summary>
    public enum MTokenType
    {
        /// <summary>
        /// Default value, used when the token type is not known.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// MToken is implicitly 1 and XToken is 2.
        /// </summary>
        MToken,
        XToken,       

        // Names the callers use: the message-id token is an MToken, a stub's token an XToken.
        MessageId = MToken,
        StubMessage = XToken
    }
}

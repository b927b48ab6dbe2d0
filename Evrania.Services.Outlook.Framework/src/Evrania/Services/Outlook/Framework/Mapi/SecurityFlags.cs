namespace Evrania.Services.Outlook.Framework.Mapi
{
    /// <summary>
    /// Bits of PR_SECURITY_FLAGS, with the values of <see cref="MapiTags.SecurityFlag"/>.
    /// </summary>
    public enum SecurityFlags
    {
        Encrypted = MapiTags.SecurityFlag.Encrypt,
        Signed = MapiTags.SecurityFlag.Sign,
        EncryptedSigned = MapiTags.SecurityFlag.EncryptAndSign
    }
}

namespace Evrania.Services.Outlook.Extension.Encryption
{
    /// <summary>
    /// Defines encryption manager.
    /// </summary>
    public interface IEncryptionManager
    {
        /// <summary>
        /// Gets manager info.
        /// </summary>
        /// <returns>
        /// Info message.
        /// </returns>
        string Info { get; }

        /// <summary>
        /// Perform symmetric encryption for specified band.
        /// </summary>
        /// <param name="plaintext">
        /// Text to encrypt.
        /// </param>
        /// <returns>
        /// Encrypted text.
        /// </returns>
        string SymmetricEncrypt(string plaintext);

        /// <summary>
        /// Perform asymmetric encryption for specified band.
        /// </summary>
        /// <param name="plaintext">
        /// Text to encrypt.
        /// </param>
        /// <returns>
        /// Encrypted text.
        /// </returns>
        string AsymmetricEncrypt(string plaintext);
    }
}

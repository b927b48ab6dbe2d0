namespace Evrania.Services.Windows.Core.Application.Cryptography.MimeProtocol
{
    /// <summary>
    /// Parses a raw RFC 822 / MIME message into a <see cref="MimeEntityMailMessage"/>.
    /// </summary>
    public interface IMimeEntityParser
    {
        /// <summary>
        /// False when the raw content could not be parsed; <see cref="MailMessage"/> is then null.
        /// </summary>
        bool IsMessageParsed { get; }

        MimeEntityMailMessage MailMessage { get; }
    }
}

/*
 * Builds a MimeEntityMailMessage and logs any exception instead of throwing it. Callers test
 * IsMessageParsed before reading MailMessage, which stays null after a failure.
 */
namespace Evrania.Services.Windows.Core.Application.Cryptography.MimeProtocol
{
    using System;
    using Evrania.Logging;
    using Evrania.Services.Windows.Common;

    public class MimeEntityParser : IMimeEntityParser
    {
        private readonly ILog _log = LogFactory.GetLogger<MimeEntityParser>();

        public bool IsMessageParsed { get; private set; }

        public MimeEntityMailMessage MailMessage { get; private set; }

        /// <summary>
        /// Passes parseBody as true.
        /// </summary>
        public MimeEntityParser(byte[] rawMimeMessageContent) : this(rawMimeMessageContent, true) { }

        public MimeEntityParser(byte[] rawMimeMessageContent, bool parseBody)
        {
            try
            {
                MailMessage = new MimeEntityMailMessage(rawMimeMessageContent, parseBody);

                // This is reached only after the constructor returns, so any exception leaves the
                // flag false.
                IsMessageParsed = true;
            }
            catch (Exception exception)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to parse MIME message.", exception);
                }
            }
        }
    }
}

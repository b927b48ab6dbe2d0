namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// A sender (an address, or a domain when a domain is blocked) and the token of the message it came from; the
    /// token is null when the sender was picked without a message.
    /// </summary>
    public class MessageSource
    {
        public MessageSource(string token, string address)
        {
            Token = token;
            Address = address;
        }

        public string Token { get; private set; }

        public string Address { get; private set; }

        /// <summary>
        /// The UI's names for the same values: the message token and the sender address.
        /// </summary>
        public string MToken => Token;

        public string From => Address;
    }
}

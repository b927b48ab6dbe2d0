namespace Evrania.Services.Outlook.Framework.OOM
{
    /// <summary>
    /// How a new item is made from an existing one.
    /// </summary>
    public enum MailReplyMode
    {
        Edit,
        Reply,
        ReplyAll,
        Forward,
        ForwardAsAttachment,
        ForwardMultiple,
        ResendNewMessage
    }
}

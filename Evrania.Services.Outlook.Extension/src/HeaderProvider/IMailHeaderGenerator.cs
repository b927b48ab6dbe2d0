namespace Evrania.Services.Outlook.Extension.HeaderProvider
{
    /// <summary>
    /// Defines a mail header generator.
    /// </summary>
    public interface IMailHeaderGenerator
    {
        /// <summary>
        /// Generate a block of HTML containing all header table rows.
        /// </summary>
        /// <returns>
        /// An HTML string.
        /// </returns>
        string Generate();
    }
}

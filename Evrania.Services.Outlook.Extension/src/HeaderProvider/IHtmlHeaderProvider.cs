namespace Evrania.Services.Outlook.Extension.HeaderProvider
{
    /// <summary>
    /// Defines a provider which can add HTML headers to HTML mail bodies.
    /// </summary>
    /// <typeparam name="TSource">
    /// Type of the source HTML provided as a parameter to <see cref="SetHeaders"/>
    /// </typeparam>
    /// <typeparam name="TResult">
    /// The type of object returned by <see cref="SetHeaders"/>.
    /// </typeparam>
    public interface IHtmlHeaderProvider<in TSource, out TResult>
    {
        /// <summary>
        /// Add mail headers to passed in HTML content source.
        /// </summary>
        /// <param name="htmlSource">
        /// HTML mail body content source.
        /// </param>
        /// <param name="headers">
        /// Description for headers to add.
        /// </param>
        /// <returns>
        /// A TResult object containing HTML content and result status codes.
        /// </returns>
        TResult SetHeaders(
            TSource htmlSource,
            IMailHeaderGenerator headers);
    }
}

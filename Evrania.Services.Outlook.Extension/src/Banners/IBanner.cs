namespace Evrania.Services.Outlook.Extension.Banners
{
    /// <summary>
    /// Describes a single banner shown in the message views. Its Name is the key that the banner
    /// service uses to find, update, hide and remove banners.
    /// </summary>
    public interface IBanner
    {
        /// <summary>
        /// Gets a human-readable label for this banner.
        /// </summary>
        /// <returns>
        /// String that is displayed in the label box.
        /// </returns>
        string Name { get; }

        /// <summary>
        /// Gets a banner text.
        /// </summary>
        /// <returns>
        /// Banner text.
        /// </returns>
        string Text { get; }

        /// <summary>
        /// Gets a banner visibility.
        /// </summary>
        /// <returns>
        /// True if banner visible, false otherwise.
        /// </returns>
        bool Visible { get; }

        /// <summary>
        /// Gets a banner height.
        /// </summary>
        /// <returns>
        /// Banner height.
        /// </returns>
        int Height { get; }

        /// <summary>
        /// Gets a banner width.
        /// </summary>
        /// <returns>
        /// Banner width.
        /// </returns>
        int Width { get; }
    }
}

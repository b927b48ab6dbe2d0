namespace Evrania.Services.Outlook.Extension.Banners
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A banner shown by the extension, identified by its name.
    /// </summary>
    public class Banner: BannerEqualityComparer, IEquatable<Banner>, IBanner
    {
        /// <summary>
        /// Gets the banner name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the banner text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the banner is visible.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets the height.
        /// </summary>
        public int Height { get; }

        /// <summary>
        /// Gets the width.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// Gets the callback.
        /// </summary>
        public Action Callback { get; }

        /// <summary>
        /// Gets the target view.
        /// </summary>
        public BannerView BannerView { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Banner" /> class.
        /// </summary>
        /// <param name="name">The banner name.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        /// <param name="callback">The callback.</param>
        public Banner(string name, bool visible, int height, int width, Action callback) : this(name, string.Empty, visible, height, width, BannerView.AllViews, callback)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Banner"/> class.
        /// </summary>
        /// <param name="name">The banner name.</param>
        /// <param name="text">The messae/text this banner has.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        /// <param name="callback">The callback.</param>
        public Banner(string name, string text, bool visible, int height, int width, Action callback) : this(name, text, visible, height, width, BannerView.AllViews, callback)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Banner" /> class.
        /// </summary>
        /// <param name="name">The banner name/id.</param>
        /// <param name="text">The messae/text this banner has.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        /// <param name="targetView">The target view.</param>
        /// <param name="callback">The callback.</param>
        public Banner(string name, string text, bool visible, int height, int width, BannerView targetView, Action callback)
        {
            // The name is the banner's identity for equality and hashing, so it must not be blank.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            this.Name = name;
            this.Text = text;
            this.Visible = visible;
            this.Height = height;
            this.Width = width;
            this.BannerView = targetView;
            this.Callback = callback;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="banner">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="banner" /> parameter; otherwise, false.</returns>
        public bool Equals(Banner banner)
        {
            // Two banners with the same name but different text or size are equal. The comparison
            // ignores case.
            if (banner?.Name == null || this.Name == null)
            {
                return false;
            }

            return string.Compare(banner.Name, this.Name, StringComparison.InvariantCultureIgnoreCase) == 0;
        }
    }

    /// <summary>
    /// Compares banners by name, ignoring case.
    /// </summary>
    /// <see cref="Banner" />
    /// <see cref="IEqualityComparer{Banner}" />
    public class BannerEqualityComparer: IEqualityComparer<Banner>
    {
        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object of type T to compare.</param>
        /// <param name="y">The second object of type T to compare.</param>
        /// <returns>true if the specified objects are equal; otherwise, false.</returns>
        public bool Equals(Banner x, Banner y)
        {
            // Null banners or names are never equal, not even to each other.
            if (x?.Name == null || y?.Name == null)
            {
                return false;
            }

            return string.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="banner">The <see cref="T:System.Object" /> for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object.</returns>
        /// <exception cref="System.ArgumentNullException">The type of <paramref name="banner" /> is a reference type and <paramref name="banner" /> is null.</exception>
        public int GetHashCode(Banner banner)
        {
            // The hash uses the name as it is, while equality ignores case, and a null banner or
            // name throws here.
            return banner.Name.GetHashCode();
        }
    }
}

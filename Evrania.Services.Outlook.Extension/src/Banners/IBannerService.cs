using System;
using System.Collections.Generic;

namespace Evrania.Services.Outlook.Extension.Banners
{
    /// <summary>
    /// Keeps the set of banners shown across all message views. Calls that take a name and calls
    /// that take a Banner are expected to act on the same stored entry.
    /// </summary>
    public interface IBannerService
    {
        /// <summary>
        /// Adds a new banner to all views with the specified values and a minimal width.
        /// </summary>
        /// <param name="name">Banner name.</param>
        /// <param name="text">Banner text.</param>
        /// <param name="visible">True if banner is visible, otherwise false.</param>
        /// <param name="height">Banner height in pixels.</param>
        /// <param name="width">Banner width in pixels.</param>
        /// <param name="callback">A callback function to invoke when the add operation completes.</param>
        void AddBanner(string name, string text, bool visible, int height, int width, Action callback);

        /// <summary>
        /// Adds a new banner to all views.
        /// </summary>
        /// <param name="banner">Banner instance to be added.</param>
        void AddBanner(Banner banner);

        /// <summary>
        /// Adds a collection of banners to all views.
        /// </summary>
        /// <param name="banners">Banners to add.</param>
        void AddBanners(IEnumerable<Banner> banners);

        /// <summary>
        /// Update a banner with the specified values.
        /// </summary>
        /// <param name="banner">Banner to update with new values.</param>
        void UpdateBanner(Banner banner);

        /// <summary>
        /// Updates a banner with the specified name based on certain criteria.
        /// </summary>
        /// <param name="name">Banner name.</param>
        void UpdateBanner(string name);

        /// <summary>
        /// Updates a collection of banners in all views.
        /// </summary>
        /// <param name="banners">Banners to update.</param>
        void UpdateBanners(IEnumerable<Banner> banners);

        /// <summary>
        /// Removes all banners from all views.
        /// </summary>
        void RemoveAllBanners();

        /// <summary>
        /// Removes a banner from all views.
        /// </summary>
        /// <param name="banner">Banner instance to remove.</param>
        void RemoveBanner(Banner banner);

        /// <summary>
        /// Removes a banner from all views.
        /// </summary>
        /// <param name="name">Banner name.</param>
        void RemoveBanner(string name);

        /// <summary>
        /// Hides a banner in all views.
        /// </summary>
        /// <param name="banner">Banner instance to hide.</param>
        void HideBanner(Banner banner);

        /// <summary>
        /// Hides a banner in all views.
        /// </summary>
        /// <param name="name">Banner name.</param>
        void HideBanner(string name);

        /// <summary>
        /// Sets the intersection of the passed in banners and the current banners,
        /// removing banners currently stored that are not passed in.
        /// </summary>
        /// <param name="banners">Banners intersect with.</param>
        void IntersectBanners(IEnumerable<Banner> banners);

        /// <summary>
        /// Sets the union of the passed in banners and the current banners.
        /// </summary>
        /// <param name="banners">Banners union with.</param>
        void UnionBanners(IEnumerable<Banner> banners);

        /// <summary>
        /// Gets a banner with the specified name from all views.
        /// </summary>
        /// <param name="name">The banner name to find.</param>
        /// <returns>The resolved Banner instance.</returns>
        Banner GetBanner(string name);

        /// <summary>
        /// Gets a banner with the specified type from all views.
        /// </summary>
        /// <param name="bannerType">The banner type to find.</param>
        /// <returns>The resolved Banner instance.</returns>
        Banner GetBanner(Type bannerType);

        /// <summary>
        /// Gets a banner with the specified name from all views.
        /// </summary>
        /// <param name="name">The known banner name to retrieve.</param>
        /// <returns>The resolved Banner instance.</returns>
        Banner GetBanner(BannerNames name);


        // ##################################################
        // Banner properties

        /// <summary>
        /// Gets all stored banners.
        /// </summary>
        IEnumerable<Banner> Banners { get; }

        /// <summary>
        /// Gets the total height of all stored banners.
        /// </summary>
        int TotalBannerHeight { get; }

        /// <summary>
        /// Gets the total height of all the visible in all views.
        /// </summary>
        int TotalVisibleBannerHeight { get; }

        /// <summary>
        /// Gets the number of banners stored.
        /// </summary>
        int BannerCount { get; }


        // ##################################################
        // Events

        /// <summary>
        /// Event arises when banner collection has changed.
        /// </summary>
        event EventHandler<IEnumerable<Banner>> BannerCollectionChanged;

        /// <summary>
        /// Event arises when banner is removed from collection.
        /// </summary>
        event EventHandler<Banner> BannerRemoved;

        /// <summary>
        /// Event arises when banner is added to collection.
        /// </summary>
        event EventHandler<Banner> BannerAdded;

        /// <summary>
        /// Event arises when banner is updated in collection.
        /// </summary>
        event EventHandler<Banner> BannerUpdated;

        /// <summary>
        /// Event arises when banner visibility has changed.
        /// </summary>
        event EventHandler<Banner> VisibilityChanged;
    }
}

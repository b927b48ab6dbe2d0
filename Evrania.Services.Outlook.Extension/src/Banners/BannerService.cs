/*
 * Holds a single observable list of Banner objects and reports changes to it through events.
 * Single-banner add, update, remove and hide calls raise a matching per-banner event. Every change
 * to the current collection also raises BannerCollectionChanged with the whole list. UnionBanners
 * and IntersectBanners instead swap in a new collection built with BannerEqualityComparer and move
 * the change handler to it. Lookups by name compare case-insensitively and return the first match
 * or null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Evrania.Logging;


namespace Evrania.Services.Outlook.Extension.Banners
{
    /// <summary>
    /// The shared creation policy makes the MEF container hand the same instance, and so the same
    /// banner list, to every importer.
    /// </summary>
    [Export(typeof(IBannerService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BannerService : IDisposable, IBannerService
    {
        private ObservableCollection<Banner> _banners;

        [ImportingConstructor]
        public BannerService()
        {
            // UnionBanners and IntersectBanners replace the collection and move this handler to
            // the new instance.
            _banners = new ObservableCollection<Banner>();
            _banners.CollectionChanged += BannersCollectionChanged;
        }

        #region IBannerComponent

        public IEnumerable<Banner> Banners => _banners;

        public int BannerCount => _banners.Count;

        public event EventHandler<IEnumerable<Banner>> BannerCollectionChanged;

        public event EventHandler<Banner> BannerAdded;
        public event EventHandler<Banner> BannerRemoved;
        public event EventHandler<Banner> BannerUpdated;
        public event EventHandler<Banner> VisibilityChanged;
        
        #endregion

        #region Methods

        public void AddBanner(string name, string text, bool visible, int height, int width, Action callback)
        {
            AddBanner(new Banner(name, text, visible, height, width, callback));
        }

        public void AddBanner(Banner banner)
        {
            if (banner == null)
            {
                throw new ArgumentNullException(nameof(banner));
            }

            if (string.IsNullOrWhiteSpace(banner.Name))
            {
                throw new ArgumentNullException("Name");
            }

            // The duplicate test relies on Banner's own equality. A duplicate throws after the
            // null and blank-name checks, and nothing is added.
            if (_banners.Contains(banner))
            {
                throw new ArgumentException("Banner with the specified name already exists.");
            }

            _banners.Add(banner);
            BannerAdded?.Invoke(this, banner);
        }

        public void UpdateBanner(Banner banner)
        {
            if (banner?.Name == null)
            {
                return;
            }

            // An existing equal banner is removed and the given instance appended, so an update
            // moves the banner to the end and replaces the stored object. The remove and the add
            // each raise CollectionChanged, so BannerCollectionChanged fires twice before
            // BannerUpdated. A banner not yet present is simply added, without AddBanner's
            // blank-name and duplicate checks.
            if (_banners.Contains(banner))
            {
                _banners.Remove(banner);
            }

            _banners.Add(banner);
            BannerUpdated?.Invoke(this, banner);
        }

        public void UpdateBanner(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            // An unknown name gives null from GetBanner, which UpdateBanner ignores.
            UpdateBanner(GetBanner(name));
        }

        public void UpdateBanners(IEnumerable<Banner> banners)
        {
            // banners must not be null here, unlike AddBanners, which returns early on null.
            foreach (var banner in banners)
            {
                UpdateBanner(banner);
            }
        }

        public void UnionBanners(IEnumerable<Banner> banners)
        {
            // Union yields the current banners first, then any incoming ones the comparer finds no
            // match for, so a current banner wins over an equal incoming one. Building a new
            // collection raises no change events or per-banner events.
            var mergedBanners = _banners.Union(banners, new BannerEqualityComparer());
            _banners.CollectionChanged -= BannersCollectionChanged;
            _banners = new ObservableCollection<Banner>(mergedBanners);
            _banners.CollectionChanged += BannersCollectionChanged;
        }

        public void IntersectBanners(IEnumerable<Banner> banners)
        {
            // When banners are present, only those matched by an incoming banner remain. When the
            // list is empty, the intersection would always be empty, so the incoming banners are
            // added instead; this raises BannerAdded and throws on a duplicate or blank name.
            if(_banners.Any())
            {
                var intersectedBanners = _banners.Intersect(banners, new BannerEqualityComparer());
                _banners.CollectionChanged -= BannersCollectionChanged;
                _banners = new ObservableCollection<Banner>(intersectedBanners);
                _banners.CollectionChanged += BannersCollectionChanged;
                return;
            }

            AddBanners(banners);
        }

        public void AddBanners(IEnumerable<Banner> banners)
        {
            if (banners == null)
            {
                return;
            }

            foreach (var banner in banners)
            {
                AddBanner(banner);
            }
        }

        public void RemoveAllBanners()
        {
            // Clear raises one collection change, so BannerCollectionChanged fires, but no
            // BannerRemoved event is raised for each banner.
            _banners.Clear();
        }

        public void RemoveBanner(Banner banner)
        {
            if (banner?.Name == null)
            {
                return;
            }

            if (!_banners.Contains(banner))
            {
                return;
            }

            _banners.Remove(banner);
            BannerRemoved?.Invoke(this, banner);
        }

        public void RemoveBanner(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var banner = GetBanner(name);

            if (banner == null)
            {
                return;
            }

            // No Contains check is needed here, because the banner was just found in the
            // collection.
            _banners.Remove(banner);
            BannerRemoved?.Invoke(this, banner);
        }
        public void HideBanner(Banner banner)
        {
            if (banner == null)
            {
                return;
            }

            // The banner is changed in place and then reinserted through UpdateBanner, so
            // listeners get BannerUpdated before VisibilityChanged.
            banner.Visible = false;
            UpdateBanner(banner);

            VisibilityChanged?.Invoke(this, banner);
        }

        public void HideBanner(string name)
        {
            HideBanner(GetBanner(name));
        }

        public Banner GetBanner(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            // Names match case-insensitively, and the first match in collection order is returned.
            var banners = _banners.Where(banner => string.Compare(banner.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();
            
            if (!banners.Any())
            {
                return null;
            }

            return banners.First();
        }

        public Banner GetBanner(Type bannerType)
        {
            if(bannerType == null)
            {
                return null;
            }

            // Only an exact runtime type matches; subclasses of bannerType are not returned.
            var banners = _banners.Where(b => b.GetType() == bannerType).ToList();

            if(!banners.Any())
            {
                return null;
            }

            return banners.First();
        }

        public Banner GetBanner(BannerNames name)
        {
            var banners = _banners.Where(banner => string.Compare(banner.Name, name.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0).ToList();

            if (!banners.Any())
            {
                return null;
            }

            return banners.First();
        }

        /// <summary>
        /// Sums the heights of every banner, visible or not; the next property counts visible
        /// banners only.
        /// </summary>
        public int TotalBannerHeight => _banners.Sum(banner => banner.Height);

        public int TotalVisibleBannerHeight => _banners.Where(banner => banner.Visible).Sum(banner => banner.Height);

        private void BannersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            BannerCollectionChanged?.Invoke(this, Banners);
        }

        #region IDisposable

        public void Dispose()
        {
            // Detaching the handler before clearing keeps Dispose from raising
            // BannerCollectionChanged.
            _banners.CollectionChanged -= BannersCollectionChanged;
            _banners.Clear();
        }
        #endregion

        #endregion
    }
}

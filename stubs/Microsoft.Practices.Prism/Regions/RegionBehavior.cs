// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Regions.IRegionBehavior, RegionBehavior,
// IRegionBehaviorCollection, IRegionBehaviorFactory and RegionBehaviorFactory (behaviours the bootstrapper registers by
// key; every new region gets one of each, made through the service locator so MEF imports are satisfied).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionBehavior
    {
        IRegion Region { get; set; }

        void Attach();
    }

    public abstract class RegionBehavior : IRegionBehavior
    {
        public IRegion Region { get; set; }

        public bool IsAttached { get; private set; }

        public void Attach()
        {
            IsAttached = true;
            OnAttach();
        }

        protected abstract void OnAttach();
    }

    public interface IRegionBehaviorCollection : IEnumerable<KeyValuePair<string, IRegionBehavior>>
    {
        IRegionBehavior this[string key] { get; }

        bool ContainsKey(string key);

        void Add(string key, IRegionBehavior regionBehavior);
    }

    public interface IRegionBehaviorFactory : IEnumerable<string>
    {
        void AddIfMissing(string behaviorKey, Type behaviorType);

        bool ContainsKey(string behaviorKey);

        IRegionBehavior CreateFromKey(string key);
    }

    [Export(typeof(IRegionBehaviorFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly Dictionary<string, Type> _behaviorTypes = new Dictionary<string, Type>();
        private readonly List<string> _keys = new List<string>();

        public void AddIfMissing(string behaviorKey, Type behaviorType)
        {
            if (_behaviorTypes.ContainsKey(behaviorKey))
            {
                return;
            }

            if (!typeof(IRegionBehavior).IsAssignableFrom(behaviorType))
            {
                throw new ArgumentException(behaviorType + " is no IRegionBehavior.", nameof(behaviorType));
            }

            _behaviorTypes.Add(behaviorKey, behaviorType);
            _keys.Add(behaviorKey);
        }

        public bool ContainsKey(string behaviorKey)
        {
            return _behaviorTypes.ContainsKey(behaviorKey);
        }

        /// <summary>
        /// The behaviour is taken from the service locator (the MEF container), so it must be exported under its
        /// own type; its imports are then filled.
        /// </summary>
        public IRegionBehavior CreateFromKey(string key)
        {
            return (IRegionBehavior)ServiceLocator.Current.GetInstance(_behaviorTypes[key]);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal sealed class RegionBehaviorCollection : IRegionBehaviorCollection
    {
        private readonly IRegion _region;
        private readonly List<KeyValuePair<string, IRegionBehavior>> _behaviors = new List<KeyValuePair<string, IRegionBehavior>>();

        public RegionBehaviorCollection(IRegion region)
        {
            _region = region;
        }

        public IRegionBehavior this[string key]
        {
            get { return _behaviors.Find(b => b.Key == key).Value; }
        }

        public bool ContainsKey(string key)
        {
            return _behaviors.Exists(b => b.Key == key);
        }

        public void Add(string key, IRegionBehavior regionBehavior)
        {
            if (ContainsKey(key))
            {
                throw new ArgumentException("The region already has a behaviour under the key " + key + ".", nameof(key));
            }

            _behaviors.Add(new KeyValuePair<string, IRegionBehavior>(key, regionBehavior));
            regionBehavior.Region = _region;
            regionBehavior.Attach();
        }

        public IEnumerator<KeyValuePair<string, IRegionBehavior>> GetEnumerator()
        {
            return _behaviors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

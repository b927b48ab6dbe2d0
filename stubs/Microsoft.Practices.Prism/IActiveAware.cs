// Stub: stands in for Prism 5's Microsoft.Practices.Prism.IActiveAware (view models that track whether their view is
// the active one in a region; RegionActiveAwareBehavior sets IsActive).
using System;

namespace Microsoft.Practices.Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}

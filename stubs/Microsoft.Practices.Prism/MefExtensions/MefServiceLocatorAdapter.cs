// Stub: stands in for Prism 5's Microsoft.Practices.Prism.MefExtensions.MefServiceLocatorAdapter (CommonServiceLocator
// over a MEF CompositionContainer: a key is the export's contract name, as the views' ViewExport names are).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer _compositionContainer;

        public MefServiceLocatorAdapter(CompositionContainer compositionContainer)
        {
            _compositionContainer = compositionContainer;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            var export = _compositionContainer.GetExports(serviceType, null, key).FirstOrDefault();
            if (export == null)
            {
                throw new ActivationException("The container exports no " + serviceType + (key == null ? string.Empty : " under the contract name " + key) + ".");
            }

            return export.Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _compositionContainer.GetExports(serviceType, null, null).Select(export => export.Value).ToList();
        }
    }
}

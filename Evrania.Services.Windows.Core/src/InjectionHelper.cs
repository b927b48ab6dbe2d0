/*
 * Checks whether the first Ninject binding registered for a type carries the expected string under
 * a metadata key. Only that first binding is read, and a missing binding or any exception during
 * the lookup gives false.
 */
using System;
using System.Linq;
using Ninject;

namespace Evrania.Services.Windows.Core
{
    /// <summary>
    /// https://github.com/ninject/ninject/wiki/Indirect-or-Multilevel-Binding
    /// </summary>
    internal static class InjectionHelper
    {
        public static bool IsBindingScope(IKernel kernel, Type implType, string metadataKey, string expectedScope)
        {
            try
            {
                var binding = kernel.GetBindings(implType).FirstOrDefault();
                if (binding == null)
                {
                    return false;
                }

                var scope = binding.Metadata.Get<string>(metadataKey);
                if (scope == expectedScope)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                //binding does not exist
            }
            return false;
        }
    }
}

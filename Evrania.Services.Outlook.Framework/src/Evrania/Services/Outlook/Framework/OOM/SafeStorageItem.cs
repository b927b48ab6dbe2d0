/*
 * Reads the binary property tagged AUTO_COMPLETE_TAG through a SafePropertyAccessor wrapped around
 * the given object. Each read of Nk2BinaryContent queries the accessor again, and Dispose disposes
 * the accessor.
 */
using System;
using Evrania.Services.Outlook.Framework.Mapi;

namespace Evrania.Services.Outlook.Framework.OOM
{
    public class SafeStorageItem : IDisposable
    {
        private readonly SafePropertyAccessor _safePropertyAccessor;

        public SafeStorageItem(object unsafeItem) 
        {
            _safePropertyAccessor = new SafePropertyAccessor(unsafeItem);
        }
        
        public byte[] Nk2BinaryContent => _safePropertyAccessor.GetProperty<byte[]>(MapiTags.AUTO_COMPLETE_TAG);

        public void Dispose() 
        {
            _safePropertyAccessor.Dispose();
        }
    }
}

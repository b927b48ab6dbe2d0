/*
 * Hands out one shared StoreAdmin and one shared StoreBrowser, each created on first request under
 * a common lock, so the native library is loaded when the first of them is built.
 */
namespace Evrania.Mapi.Utils
{
    public static class MapiUtilsFactory
    {
        private static readonly object FactoryLock = new object();

        private static StoreAdmin _adminInstance;

        private static StoreBrowser _browserInstance; 

        public static IStoreAdmin CreateStoreAdmin()
        {
            lock (FactoryLock)
            {
                return _adminInstance ?? (_adminInstance = new StoreAdmin());
            }
        }

        public static IStoreBrowser CreateStoreBrowser()
        {
            lock (FactoryLock)
            {
                return _browserInstance ?? (_browserInstance = new StoreBrowser());
            }
        }
    }
}

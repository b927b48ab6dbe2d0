using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Cache partitioned by an int client session id and a string key. Items must implement
    /// IExtensibleDataObject, as used by data contract serialisation.
    /// </summary>
    public interface ISerializableCache : IDisposable
    {
        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="clientSessionId">Client session id</param>
        /// <param name="key">Caller Key</param>
        /// <returns></returns>
        T GetItem<T>(int clientSessionId, string key) where T : IExtensibleDataObject;

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="clientSessionId">Client session id</param>
        /// <param name="key">Caller Key</param>
        /// <param name="item">Item</param>
        void AddItem<T>(int clientSessionId, string key, T item) where T : IExtensibleDataObject;


        /// <summary>
        /// Removes the item stored under the session id and key.
        /// </summary>
        void RemoveItem(int clientSessionId, string key);
    }

}

/*
 * Defines a disposable cache keyed by string tokens that holds entries of type T, with single or
 * batch lookups, removal, an existence check and a full clear.
 */
using System;
using System.Collections.Generic;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    public interface IMemoryCache<T> : IDisposable
    {
        void AddEntry(string token, T entry);

        void RemoveEntry(string token);

        T GetEntry(string token);

        IEnumerable<T> GetEntries(IEnumerable<string> tokens);

        bool HasEntry(string token);

        void Clear();
    }
}

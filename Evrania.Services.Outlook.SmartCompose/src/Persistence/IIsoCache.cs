/*
 * Key-based store for single strings, string lists, byte arrays and string pairs. Every reader
 * except ReadData takes a fallback value, and Clear takes a key.
 */
using System.Collections.Generic;

namespace Evrania.Services.Outlook.SmartCompose.Persistence
{
    public interface IIsoCache
    {
        void WriteValue(string key, string value);

        string ReadValue(string key, string fallback);

        void WriteValues(string key, IEnumerable<string> values);

        IEnumerable<string> ReadValues(string key, IEnumerable<string> fallback);

        void WriteData(string key, byte[] data);

        byte[] ReadData(string key);

        void WriteValuePairs(string key, IDictionary<string, string> vpairs);

        Dictionary<string, string> ReadValuePairs(string key, Dictionary<string, string> fallback);

        void Clear(string key);
    }
}

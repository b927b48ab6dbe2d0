/*
 * Declares a string-keyed store of single strings, string lists, raw bytes and string
 * dictionaries; the string, list and dictionary reads take a fallback argument, while ReadData
 * takes none.
 */
using System.Collections.Generic;

namespace Evrania.Services.Outlook.Extension.Cache
{
    public interface ICache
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

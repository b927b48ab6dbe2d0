/*
 * Converts a data-contract object to an uppercase hexadecimal string of its serialized bytes and
 * back again, so the object can be stored as plain text. Each direction catches every exception
 * and logs it. On failure it returns null or default(T) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.Extension.Serialization
{
    public sealed class HexDataContractSerializer<T>
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof (HexDataContractSerializer<T>));

        public string Serialize(T value)
        {
            // A default value yields null and is never serialized. For reference types that is
            // null; for structs it is the all-default value.
            if (EqualityComparer<T>.Default.Equals(value, default(T)))
                return null;

            try
            {
                using (var ms = new MemoryStream())
                {
                    var serializer = new DataContractSerializer(typeof (T));
                    serializer.WriteObject(ms, value);
                    // BitConverter.ToString writes dash-separated byte pairs, for example bytes
                    // 0x3C 0x61 become "3C-61". Removing the dashes leaves "3C61", two characters
                    // per byte, which is the form Deserialize expects back.
                    string hex = BitConverter.ToString(ms.ToArray());
                    return hex.Replace("-", String.Empty);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unable to serialize data contract.", ex);
            }
            return null;
        }

        public T Deserialize(string hex)
        {
            if (String.IsNullOrWhiteSpace(hex))
                return default (T);

            try
            {
                var bytes = hex.HexToByteArray();
                // A null result from the hex conversion is treated as malformed input and returns
                // default(T) without reaching the serializer.
                if (bytes == null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("Invalid hexadecimal format for data deserialization.");
                    return default (T);
                }

                using (var ms = new MemoryStream(bytes))
                {
                    var ser = new DataContractSerializer(typeof (T));
                    var deserialized = ser.ReadObject(ms);
                    return (T) deserialized;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unable to deserialize data contract.", ex);
            }
            return default (T);
        }
    }
}

/*
 * Carries one log4net event, together with the id of the process that produced it, across a
 * process boundary as a single line of text. Encode binary-serialises the whole object and
 * base64-encodes the bytes. TryParse reverses this and returns false for empty input, text that is
 * not base64, or payloads that are not a sink, without throwing. Deserialisation goes through a
 * binder that resolves types only from this library's assembly and log4net's assembly and throws
 * for any other type, which TryParse turns into a false result.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using log4net.Core;
using log4net.Util;

namespace Evrania.Logging.log4netImpl.ProcessAppender
{
    [Serializable]
    internal class ProcessLogSink
    {
        private readonly int _processId;
        private readonly LoggingEvent _loggingEvent;

        public ProcessLogSink(int processId, LoggingEvent logEvent)
        {
            if (logEvent == null)
                throw new ArgumentNullException("logEvent");

            _processId = processId;
            _loggingEvent = logEvent;
        }

        /// <summary>
        /// gets the encoded process identifier
        /// </summary>
        public int ProcessId
        {
            get { return _processId; }
        }

        /// <summary>
        /// gets the encoded logging event
        /// </summary>
        public LoggingEvent Log
        {
            get { return _loggingEvent; }
        }

        public string Encode()
        {
            // Base64 output contains no newline characters, so one encoded event always fits on
            // one line of stdout.
            return Convert.ToBase64String(Serialise(this));
        }

        public static bool TryParse(string encodedLogSink, out ProcessLogSink logSink)
        {
            logSink = null;
            if (string.IsNullOrEmpty(encodedLogSink))
                return false;

            try
            {
                // A malformed base64 string throws FormatException, which is ignored; a binder
                // rejection or other deserialisation error is logged at debug level.
                var deserialised = Deserialise(Convert.FromBase64String(encodedLogSink));
                var castLogSink = deserialised as ProcessLogSink;
                // A payload that deserialises to another type from the allowed assemblies also
                // ends up returning false.
                if (castLogSink != null)
                {
                    logSink = castLogSink;
                    return true;
                }
            }
            catch (FormatException)
            {
                // wasn't properly encoded
            }
            catch (Exception e)
            {
                LogLog.Debug(typeof(ProcessLogSink), "conversion failure", e);
            }
            return false;
        }

        private static byte[] Serialise(object obj)
        {
            if (obj == null)
                return null;
            using (var stream = new MemoryStream())
            {
                var formatter = CreateFormatter();
                formatter.Serialize(stream, obj);
                stream.Flush();
                // ToArray copies the whole buffer regardless of the stream position.
                return stream.ToArray();
            }
        }

        private static object Deserialise(byte[] data)
        {
            if (data == null)
                return null;
            using (var stream = new MemoryStream(data))
            {
                var formatter = CreateFormatter();
                return formatter.Deserialize(stream);
            }
        }

        private static BinaryFormatter CreateFormatter()
        {
            return new BinaryFormatter
            {
                FilterLevel = TypeFilterLevel.Full,
                AssemblyFormat = FormatterAssemblyStyle.Simple,
                Binder = new LogSinkBinder()
            };

        }

        /// <summary>
        /// resolves only types of this library and of log4net
        /// </summary>
        private sealed class LogSinkBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the simple assembly name is compared, so version, culture and public key in
                // the incoming name do not matter.
                var name = new AssemblyName(assemblyName).Name;
                // Only these two assemblies are searched, and the type must exist in them under
                // its full name.
                foreach (var assembly in new[] { typeof(ProcessLogSink).Assembly, typeof(LoggingEvent).Assembly })
                {
                    if (string.Equals(assembly.GetName().Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        var type = assembly.GetType(typeName, false);
                        if (type != null)
                            return type;
                    }
                }
                // Throwing here aborts deserialisation of the whole payload.
                throw new SerializationException(string.Format("unexpected type in log sink: {0}, {1}", typeName, assemblyName));
            }
        }
    }
}

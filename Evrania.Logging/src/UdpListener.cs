/*
 * Receives UDP datagrams on a local port and decodes each as UTF-8 text shaped like
 * thread;logger;level|message, the shape the configuration's UDP layout writes. It then raises
 * LogChunkReceived with a Log.Chunk. The constructor binds the socket and starts a lowest-priority
 * background thread that loops on Receive. Dispose closes the socket, which ends that loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using log4net.Appender;


namespace Evrania.Logging
{
    /// <summary>
    /// Udp logging listener, thread safe
    /// </summary>
    [Obsolete]
    public class UdpListener : IDisposable
    {
        private readonly UdpClient _udpClient;
        private readonly int _port;
        /// <summary>
        /// is raised when a single log line is received 
        /// </summary>
        public event Action<Log.Chunk> LogChunkReceived;
        /// <summary>
        /// Initializes listener on the specified port
        /// </summary>
        /// <param name="port">port to listen</param>
        public UdpListener(int port = 3249)
        {
            // A port of -1 also maps to 3249, the same port the Udp log type sends to on loopback
            // when no port is given.
            _port = port == -1 ? 3249 : port;
            _udpClient = new UdpClient(_port);
            var listenerThread = new Thread(LineListener) {IsBackground = true, Priority = ThreadPriority.Lowest};
            listenerThread.Start();
        }

        /// <summary>
        /// Port currently in use by the listener
        /// </summary>
        public int Port { get { return _port; } }

        /// <summary>
        /// Receive overwrites this endpoint with each sender's address; it is only touched by the
        /// listener thread.
        /// </summary>
        private IPEndPoint _remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
        
        private Log.Chunk ParseChunk(string line)
        {
            //should be occurency of thread;logger;level|message
            string message = null;
            string thread = null;
            string logger = null;
            string level = null;
            // Only the first '|' splits header from message, so "t;l;INFO|a|b" gives message
            // "a|b"; a '|' at the very end leaves Message null.
            var firstSeparatorIndex = line.IndexOf('|');
            if (firstSeparatorIndex != -1 && firstSeparatorIndex + 1 < line.Length)
            {
                message = line.Substring(firstSeparatorIndex + 1);
            }

            var header = firstSeparatorIndex == -1 ? line : line.Substring(0, firstSeparatorIndex);
            var parts = header.Split(';');
            // A header without exactly three ';' parts leaves thread, logger and level null, but a
            // chunk is still returned with whatever message was found.
            if (parts.Length == 3)
            {
                thread = parts[0];
                logger = parts[1];
                level = parts[2];
            }
            return new Log.Chunk(thread, logger, level, message, null);
        }

        private void LineListener()
        {
            try
            {
                while (true)
                {
                    // wait for next line of data
                    var bytes = _udpClient.Receive(ref _remoteEndPoint);

                    // decode as UTF8 & parse
                    var line = Encoding.UTF8.GetString(bytes);
                    if (!string.IsNullOrEmpty(line))
                    {
                        // Trimming happens after the empty check, so a whitespace-only datagram
                        // still yields a chunk, with every field null.
                        line = line.Trim();
                        var chunk = ParseChunk(line);
                        if (LogChunkReceived!=null)
                        {
                            LogChunkReceived(chunk);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the loop, including the one Receive throws once Dispose has
                // closed the socket; only a debug line records it.
                Log.Default.GetLogger<UdpListener>().Debug("UDP listener stopped");
            }
        }

        public void Dispose()
        {
            _udpClient.Close();
        }
    }
}

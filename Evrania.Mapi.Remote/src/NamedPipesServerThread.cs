/*
 * Serves one client connection. Run loops reading a header and its payload, hands them to
 * ExecuteCommand handlers, and writes back either the handler's response or a serialized error
 * carrying the request's sequence index and command. ThrowEvent lets other threads push event
 * frames onto the same pipe at any time, so each header-plus-data write holds one lock to keep
 * frames from interleaving. When the client leaves or the loop fails, the session disposes its
 * pipe and calls the exit delegate. Per-command counters and extra traffic logging are switched on
 * by application settings.
 */
namespace Evrania.Mapi.Remote
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.IO.Pipes;
    using System.Runtime.InteropServices;
    using System.Security.Principal;
    using System.Threading;
    using evrania.mapi.remote;
    using Evrania.Logging;
    using ProtoBuf;

    internal class NamedPipesServerThread : IAppServerSession
	{
		private readonly ILog _log = Log.Default.GetLogger(typeof(NamedPipesServerThread));

		#region Fields
		private readonly NamedPipeServerStream _pipeStream;
		private readonly BinaryReader _reader;
		private readonly BinaryWriter _writer;
        /// <summary>
        /// Held by SendResponse, SendError and SendEventResponse, so a header is followed directly
        /// by its own data and never by another frame.
        /// </summary>
        private readonly object _pipeSyncHandle = new object();
		private readonly bool _logTraffic;
		private readonly bool _logNetStats;
		private int _commandsExecuted;
		private readonly Action<NamedPipesServerThread> _exitDelegate;
		/// <summary>
		/// Random per-session id, exposed as ClientIdentity.
		/// </summary>
		private readonly string _identity = Guid.NewGuid().ToString();
		/// <summary>
		/// Counts per command code, updated only from the Run loop.
		/// </summary>
		private readonly Dictionary<int, int> _commandStats = new Dictionary<int, int>();
		/// <summary>
		/// When true, handlers run under the pipe client's Windows identity.
		/// </summary>
		private readonly bool _impersonate;
		#endregion

		#region Constructors / Destructor()

		/// <summary>
		/// Construct new named-pipes priviliged-communications channel instance
		/// </summary>
		/// <param name="pipeStream"></param>
		/// <param name="exitDelegate">delegate to use for thread exit notification</param>
		/// <param name="impersonate">if true the command execution will be run in the impersonation mode (for the maliges client user), else locally</param>
		public NamedPipesServerThread(NamedPipeServerStream pipeStream, Action<NamedPipesServerThread> exitDelegate, bool impersonate = false)
		{
			_pipeStream = pipeStream;
			_reader = new BinaryReader(pipeStream);
			_writer = new BinaryWriter(pipeStream);
			_exitDelegate = exitDelegate;
			_impersonate = impersonate;

			// A missing or unparsable setting leaves that logging switch off; the same rule
			// applies to NetStats below.
			if (!Boolean.TryParse(ConfigurationManager.AppSettings["Debug.Log.PipesTraffic"], out _logTraffic))
			{
				_logTraffic = false;
			}

			if (!Boolean.TryParse(ConfigurationManager.AppSettings["Debug.Log.NetStats"], out _logNetStats))
			{
				_logNetStats = false;
			}
		}
		#endregion

		#region Infrastructure
		/// <summary>
		/// Update command stats info
		/// </summary>
		/// <param name="commandIndex"></param>
		private void UpdateStats(int commandIndex)
		{
			// The first occurrence of a command sets its count to 1, and later ones add 1.
			if (!_commandStats.ContainsKey(commandIndex))
			{
				_commandStats[commandIndex] = 1;
			}
			else
			{
				_commandStats[commandIndex] = _commandStats[commandIndex] + 1;
			}

			_commandsExecuted++;

			// With NetStats logging on, the whole table is logged after every command.
			if (_log.IsDebugEnabled && _logNetStats)
			{
				_log.Debug("STUB: commands executed in total on this thread: {0}, detailed stats following...", _commandsExecuted);
				foreach (var item in _commandStats)
				{
					_log.Debug("STUB: command {0}\t: {1}", item.Key, item.Value);
				}
			}
		}

		/// <summary>
		/// Communication loop (executed in own thread)
		/// </summary>
		public void Run()
		{
			// The culture is only logged.
			var clientCulture = Thread.CurrentThread.CurrentUICulture;//pipeServerThread's culture is the same as caller's

			if (_log.IsDebugEnabled)
			{
				_log.Debug("STUB: NamedPipesServerThread, Current Culture: {0}", clientCulture.NativeName);
			}
			try
			{
				// The loop ends only through an exception. End of stream counts as a normal
				// disconnect, and anything else is logged as unexpected.
				while (true)
				{
					if (_log.IsDebugEnabled && _logTraffic)
					{
						_log.Debug("STUB: Waiting for a new command");
					}
					// Read message data from the pipe
					var hdr = MessageHeader.Receive(_reader);
					if (_log.IsDebugEnabled)
					{
						_log.Debug("STUB: received message header => command: {0}, message size: {1}, receiving data...", hdr.Command, hdr.MessageLength);
					}
					var messageBytes = new byte[0];

					if (hdr.MessageLength > 0)
					{
						// Lengths above int.MaxValue can't be held in one byte array, so they end
						// the session.
						if (hdr.MessageLength > int.MaxValue)
						{
							throw new InvalidDataException("Message length exceeds the supported size");
						}
						var bytesRead = 0;
						// Reads in chunks of at most 4096 bytes. For example, a 10000-byte body
						// takes reads of 4096, 4096 and 1808 when each read fills its request.
						var chunk = new byte[Math.Min((int)hdr.MessageLength, 4096)];
						using (var received = new MemoryStream())
						{
							while (bytesRead < (int)hdr.MessageLength)
							{
								var chunkRead = _reader.Read(chunk, 0, Math.Min(chunk.Length, (int)hdr.MessageLength - bytesRead));
								// A zero-byte read means the client closed mid-message, which is
								// handled like a normal disconnect.
								if (chunkRead <= 0)
								{
									throw new EndOfStreamException();
								}
								received.Write(chunk, 0, chunkRead);
								bytesRead += chunkRead;
							}
							messageBytes = received.ToArray();
						}
						if (_log.IsDebugEnabled && _logTraffic)
						{
							_log.Debug("STUB: Read: {0}b", bytesRead);
						}
					}

					//from here on the thread will be waiting for execution to complete

					if (_log.IsDebugEnabled)
					{
						_log.Debug("STUB: executing...");
					}
					// RunAsClient runs the handler under the client's Windows identity.
					if (_impersonate)
					{
						_pipeStream.RunAsClient(new PipeStreamImpersonationWorker(() => ExecuteInternal(hdr, messageBytes)));
					}
					else
					{
						ExecuteInternal(hdr, messageBytes);
					}
					// Counted after the reply has been written, error replies included, because
					// ExecuteInternal catches handler failures.
					UpdateStats(hdr.Command);
				}
			}
			catch (EndOfStreamException)
			{
				_log.Info("STUB: Client disconnected");

				// Pipe/stream disconnected.
				if (this.Disconnected != null)
				{
					this.Disconnected(this, new DisconnectedEventArgs());
				}
			}
			catch (Exception ex)
			{
				_log.Error("STUB: Unexpected exception in client thread", ex);
			}
			finally
			{
				// Runs on every exit path, so the pipe is closed before the server drops this
				// session from its map.
				Dispose();

				_log.Info("STUB: disconnected");

				if (_exitDelegate != null)
				{
					_exitDelegate(this);
				}
			}
		}

		/// <summary>
		/// Builds the wire form of an error. Exceptions implementing IAppServerExceptionDetails
		/// supply message, type name and error code themselves. Any other exception contributes its
		/// message and full type name, an HTTP status or external error code when one exists, and
		/// its direct inner exception's message.
		/// </summary>
		private static msg_exception_details GetExceptionDetails(Exception ex)
		{
			var icex = ex as IAppServerExceptionDetails;

			var details = new msg_exception_details();

			if (icex != null)
			{
				details.message = icex.Message;
				details.type_name = icex.TypeName;
				details.error_code = icex.ErrorCode;
			}
			else
			{
				details.message = ex.Message;
				details.type_name = ex.GetType().FullName;

				//special exceptions handling
				if (ex is System.Net.WebException)
				{
					// A 404 response, for example, gives error_code 404. A WebException with no
					// HTTP response leaves error_code at 0.
					var httpResponse = ((ex as System.Net.WebException).Response as System.Net.HttpWebResponse);
					if (httpResponse != null)
					{
						details.error_code = (int)httpResponse.StatusCode;
					}
				}
				else
				{
					if (ex is ExternalException)
					{
						details.error_code = (ex as ExternalException).ErrorCode;
					}
				}

				if (ex.InnerException != null)
				{
					if (!String.IsNullOrEmpty(ex.InnerException.Message))
					{
						details.detailed_message = ex.InnerException.Message;
					}
				}
			}

			return details;
		}

		/// <summary>
		/// Send error response
		/// </summary>
		/// <param name="hdr">original message header instance</param>
		/// <param name="ex">exception in error (it's serialized and sent in the response)</param>
		private void SendError(MessageHeader hdr, Exception ex)
		{
			// The error reply echoes the request's sequence index and command with the error flag
			// set. Its body is the protobuf-encoded details, and the header length is the encoded
			// size.
			using (var ms = new MemoryStream())
			{
				var details = GetExceptionDetails(ex);

				Serializer.Serialize(ms, details);

				var msgHdr = new MessageHeader(hdr.SequenceIndex, hdr.Command, true, (uint)ms.Length);

				lock (_pipeSyncHandle)
				{
					msgHdr.Send(_writer);
					// GetBuffer can be longer than the data, so only ms.Length bytes are sent.
					_writer.Write(ms.GetBuffer(), 0, (int)ms.Length);
				}
			}
		}

		/// <summary>
		/// Send response message
		/// </summary>
		/// <param name="hdr">original message header instance</param>
		/// <param name="responseData">response data to send after the header, if any</param>
		private void SendResponse(MessageHeader hdr, byte[] responseData)
		{
			// A successful reply always has the error flag cleared.
			var msg_hdr = new MessageHeader(hdr.SequenceIndex, hdr.Command, false, (uint)(responseData == null ? 0 : responseData.Length));

			// Header and body are written under the lock so an event from ThrowEvent can't land
			// between them.
			lock (_pipeSyncHandle)
			{
				if (_log.IsDebugEnabled && _logTraffic)
				{
					_log.Debug("STUB: sending header");
				}

				msg_hdr.Send(_writer);

				if (_log.IsDebugEnabled && _logTraffic)
				{
					_log.Debug("STUB: sending data");
				}

				if (responseData != null && responseData.Length > 0)
				{
					if (_log.IsDebugEnabled && _logTraffic)
					{
						_log.Debug("STUB: Writing back {0}b", responseData.Length);
					}

					_pipeStream.Write(responseData, 0, responseData.Length);
				}
				else
				{
					if (_log.IsDebugEnabled && _logTraffic)
					{
						_log.Debug("STUB: 0-sized response data");
					}
				}
			}

			if (_log.IsDebugEnabled && _logTraffic)
			{
				_log.Debug("STUB: response sent");
			}
		}

		/// <summary>
		/// Send event response
		/// </summary>
		/// <param name="eventCommandIndex"></param>
		/// <param name="eventData"></param>
		private void SendEventResponse(ushort eventCommandIndex, byte[] eventData)
		{
			// Event frames carry sequence index 0 and the event code as command, rather than
			// echoing a request.
			var msg_hdr = new MessageHeader(0, eventCommandIndex, false, (uint)(eventData == null ? 0 : eventData.Length));
			lock (_pipeSyncHandle)
			{
				try
				{
					if (_log.IsDebugEnabled)
					{
						_log.Debug("STUB: sending event header");
					}

					msg_hdr.Send(_writer);

					if (_log.IsDebugEnabled)
					{
						_log.Debug("STUB: sending event data");
					}
					if (eventData != null && eventData.Length > 0)
					{
						if (_log.IsDebugEnabled)
						{
							_log.Debug("STUB: writing back {0}b", eventData.Length);
						}
						_pipeStream.Write(eventData, 0, eventData.Length);
					}
					else
					{
						if (_log.IsDebugEnabled)
						{
							_log.Debug("STUB: 0-sized response data");
						}
					}
				}
				catch (ObjectDisposedException)
				{
					if (_log.IsWarnEnabled)
					{
						_log.Warn("STUB: couldn't post event, channel is closed");
					}
				}
				catch (IOException)
				{
					if (_log.IsWarnEnabled)
					{
						_log.Warn("STUB: couldn't post event, channel is closed");
					}
				}
				catch (Exception ex)
				{
					// unexpected exception, log it here, but let's caller to deal with it
					_log.Error("STUB: unexpected error on even post", ex);
				}
			}
			if (_log.IsDebugEnabled)
			{
				_log.Debug("STUB: event response sent");
			}
		}

		private static string GetCurrentWindowsUserName()
		{
			var identity = WindowsIdentity.GetCurrent(false);
			if (identity != null)
			{
				return identity.Name;
			}
			return Environment.UserDomainName + @"\" + Environment.UserName;
		}

		/// <summary>
		/// When commands already run impersonated, the thread identity is the client's. Otherwise
		/// the name is read inside RunAsClient. If neither gives a name, the pipe's impersonation
		/// user name is used.
		/// </summary>
		private string GetUserName()
		{
			string userName = null;
			if (_impersonate)
			{
				userName = GetCurrentWindowsUserName();
			}
			else
			{
				_pipeStream.RunAsClient(
					new PipeStreamImpersonationWorker(
						() =>
						{
							userName = GetCurrentWindowsUserName();
						})
					);
			}
			// fallback to pipe user name
			if (userName == null)
			{
				userName = _pipeStream.GetImpersonationUserName();
			}
			return userName;
		}

		/// <summary>
		/// Any failure, including having no ExecuteCommand subscriber, goes back to the client as
		/// an error reply and does not end the session.
		/// </summary>
		private void ExecuteInternal(MessageHeader hdr, byte[] messageData)
		{
			try
			{
				if (this.ExecuteCommand != null)
				{
					var pipeIdentity = WindowsIdentity.GetCurrent();
					if (_log.IsDebugEnabled)
					{
						_log.Debug("STUB: win-user: {0}, imp level: {1}", pipeIdentity.Name, pipeIdentity.ImpersonationLevel);
					}
					var eventArgs = new ExecuteCommandEventArgs(hdr, GetUserName(), messageData);

					this.ExecuteCommand(this, eventArgs);

					// A handler that sets no ResponseData produces a reply header with length 0.
					SendResponse(hdr, eventArgs.GetResponseData());
				}
				else
				{
					throw new InvalidOperationException("Command wasn't processed by the client (client didn't subscribe for the command callback)");
				}
				_log.Debug("STUB: command executed");
			}
			catch (Exception ex)
			{
				_log.Warn("STUB: error executing command, caller will be notified with the exception", ex);
				SendError(hdr, ex);
			}
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Called from Run's finally and also from the server's Stop. Disconnect can throw when the
		/// client is already gone; that is ignored so the stream is still disposed.
		/// </summary>
		public void Dispose()
		{
			try
			{
                _pipeStream.Disconnect();
            }
            catch (InvalidOperationException) {
                //noop, typically pipe got closed on the other end already
            }
            _pipeStream.Dispose();
		}
		#endregion

		#region IAppServerSession Members
		public event EventHandler<DisconnectedEventArgs> Disconnected;
		public event EventHandler<ExecuteCommandEventArgs> ExecuteCommand;

		/// <summary>
		/// Callable from any thread, because event writes share the pipe lock with replies.
		/// </summary>
		public void ThrowEvent(ushort commandIndex, byte[] eventData)
		{
			this.SendEventResponse(commandIndex, eventData);
		}

		/// <summary>
		/// Unique identity of this session
		/// </summary>
		public string ClientIdentity
		{
			get
			{
				return _identity;
			}
		}

		/// <summary>
		/// This implementation is noop
		/// </summary>
		public void Disconnect()
		{
			//noop
		}
		#endregion
	}

    /// <summary>
    /// Exceptions implementing this decide the type name, message and error code sent to the
    /// client.
    /// </summary>
    public interface IAppServerExceptionDetails
    {
		string TypeName { get; }

		string Message { get; }

        int ErrorCode { get; }
    }
}

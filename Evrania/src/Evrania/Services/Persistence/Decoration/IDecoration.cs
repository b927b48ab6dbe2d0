using System;
using System.IO;

namespace Evrania.Services.Persistence.Decoration
{
	/// <summary>
	/// One layer of a <see cref="DecoratedStream"/>: wraps a stream for reading or writing, and
	/// flushes and disposes what it wrapped.
	/// </summary>
	public interface IDecoration : IDisposable
	{
		/// <summary>
		/// Returns the stream that wraps <paramref name="s"/>.
		/// </summary>
		/// <param name="s">The stream to wrap.</param>
		/// <param name="forWriting">True when the stream is written, false when it is read.</param>
		Stream Decorate(Stream s, bool forWriting);

		/// <summary>
		/// Flushes the wrapping stream.
		/// </summary>
		void Flush();
	}
}

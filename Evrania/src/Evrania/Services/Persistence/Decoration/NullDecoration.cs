using System.IO;

namespace Evrania.Services.Persistence.Decoration
{
	/// <summary>
	/// A decoration which does nothing to the stream.
	/// </summary>
	public class NullDecoration : IDecoration
	{
		/// <summary>
		/// Returns the original stream.
		/// </summary>
		/// <param name="s">The stream to decorate (return).</param>
		/// <param name="forWriting">Is ignored.</param>
		/// <returns>The original stream.</returns>
		public Stream Decorate(Stream s, bool forWriting)
		{
			return s;
		}

		/// <summary>
		/// Nothing to flush or release; the given stream stays with its owner.
		/// </summary>
		public void Flush() {}
		public void Dispose() {}
	}
}

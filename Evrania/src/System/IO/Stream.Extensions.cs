namespace System.IO
{
	/// <summary>
	/// This class provides extensions to the <a href="http://msdn.microsoft.com/en-us/library/system.io.stream.aspx">System.IO.Stream</a> class.
	/// </summary>
	public static class StreamExtensions
	{
		/// <summary>
		/// Copies the stream from the current stream to another stream. The copy
		/// operation begins at the current position of the current stream, and copies all
		/// the bytes from the current position to the end of the current stream.
		/// The current position of the current stream is incremented by the number of bytes
		/// written to the other stream.
		/// </summary>
		/// <param name="sourceStream">The source stream.</param>
		/// <param name="destinationStream">The destination stream.</param>
		/// <returns>Amount of data written in bytes.</returns>
		public static int CopyTo( this Stream sourceStream, Stream destinationStream )
		{
			return CopyTo( sourceStream, destinationStream, 256 );
		}

		/// <summary>
		/// Copies the stream from the current stream to another stream. The copy
		/// operation begins at the current position of the current stream, and copies all
		/// the bytes from the current position to the end of the current stream.
		/// The current position of the current stream is incremented by the number of bytes
		/// written to the other stream.
		/// </summary>
		/// <param name="sourceStream">The source stream.</param>
		/// <param name="destinationStream">The destination stream.</param>
		/// <param name="bufferSize">Size of the buffer to use for copying..</param>
		/// <returns>Amount of data written in bytes.</returns>
		public static int CopyTo( this Stream sourceStream, Stream destinationStream, int bufferSize )
		{
			return CopyTo( sourceStream, destinationStream, bufferSize, null );
		}

		/// <summary>
		/// Copies the stream from the current stream to another stream. The copy
		/// operation begins at the current position of the current stream, and copies all
		/// the bytes from the current position to the end of the current stream.
		/// The current position of the current stream is incremented by the number of bytes
		/// written to the other stream.
		/// </summary>
		/// <param name="sourceStream">The source stream.</param>
		/// <param name="destinationStream">The destination stream.</param>
		/// <param name="bufferSize">Size of the buffer to use for copying..</param>
		/// <param name="downloadedTotalCallback">The callback to recieve total downloaded.</param>
		/// <returns>Amount of data written in bytes.</returns>
		public static int CopyTo( this Stream sourceStream, Stream destinationStream, int bufferSize, Action< long > downloadedTotalCallback )
		{
			if ( bufferSize <= 0 )
				throw new ArgumentOutOfRangeException( "bufferSize" );

			byte[] buffer = new byte[ bufferSize ];

			int read;
			int written = 0;

			while ( ( read = sourceStream.Read( buffer, 0, buffer.Length ) ) != 0 )
			{
				destinationStream.Write( buffer, 0, read );

				if ( downloadedTotalCallback != null )
					downloadedTotalCallback( written + read );

				written += read;
			}

			return written;
		}

		/// <summary>
		/// Converts content of contentStream to an array of bytes, independant of Length or support of Seek on the stream.
		/// </summary>
		/// <param name="contentStream">Disposable Stream to convert to byte[].</param>
		/// <returns>byte[]</returns>
		public static byte[] AsArray( this Stream contentStream )
		{
			byte[] contentBytes;
			long length = -1;

			try
			{
				length = contentStream.Length;
			}
			catch ( NotSupportedException )
			{
			}

			if ( -1 == length )
			{
				// Length of stream is not supported
				// Read stream content
				var byteArrayList = new System.Collections.Generic.List< byte[] >();

				int bytesRead;
				long totalBytes = 0;
				var buffer = new byte[ 1024 ];
				while ( ( bytesRead = contentStream.Read( buffer, 0, buffer.Length ) ) > 0 )
				{
					var valueByteArray = new byte[ bytesRead ];
					Array.Copy( buffer, valueByteArray, bytesRead );

					byteArrayList.Add( valueByteArray );
					totalBytes += bytesRead;
				}

				contentBytes = new byte[ totalBytes ];
				long offset = 0;
				foreach ( var valueByteArray in byteArrayList )
				{
					valueByteArray.CopyTo( contentBytes, offset );
					offset += valueByteArray.Length;
				}
			}
			else
			{
				// Length of stream is supported
				contentBytes = new byte[ length ];
				int readTotal = 0;
				int readCount;
				while ( readTotal < length && ( readCount = contentStream.Read( contentBytes, readTotal, ( int ) length - readTotal ) ) > 0 )
					readTotal += readCount;
				if ( readTotal < length )
					Array.Resize( ref contentBytes, readTotal );
			}

			return contentBytes;
		}
	}
}

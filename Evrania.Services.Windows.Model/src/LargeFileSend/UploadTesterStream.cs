/*
 * A memory stream that counts the bytes read from it. It is used to time one test upload and scale
 * the measured rate to the chunk size that would take about sixty seconds.
 */
using System;
using System.IO;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    internal class UploadTesterStream : MemoryStream
    {
        /// <summary>
        /// Running total of bytes handed out by Read and ReadByte.
        /// </summary>
        private int _totalBytesRead;
        private UploadTesterStream(byte[] data)
            : base(data)
        {
            _totalBytesRead = 0;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var test = base.Read(buffer, offset, count);
            _totalBytesRead += test;

            return test;
        }

		public override int ReadByte()
		{
			_totalBytesRead++;
			return base.ReadByte();
		}

        /// <summary>
        /// Uploads a chunks of size of initialChunkSize to calculate the maximum
        /// chunk size uploadable within a minute
        /// </summary>
        /// <returns>The new chunk size for 60s uploads</returns>
        public static long GetMaximumChunkSize(IMsoService msoService, int initialChunkSize)
        {
            double chunkSize = initialChunkSize;
            var testBytes = new byte[Convert.ToInt64(chunkSize)];
            using (var testStream = new UploadTesterStream(testBytes))
            {
                ILargeFileChunk chunk = LargeFileChunk.GetChunk(testStream, 0, Convert.ToInt64(chunkSize));
                // Reset so that only bytes read after this point, during the upload, enter the
                // rate.
                testStream._totalBytesRead = 0;
                var start = DateTime.UtcNow;
                try
                {
                    // Failures are ignored, so the rate is still taken from whatever bytes were
                    // read before the failure.
                    chunk.Upload(msoService, chunk.Sha256, testStream);
                }
                catch (Exception ) { }
                var time = DateTime.UtcNow - start;
                testStream.Close();

                var bytesPerSecond = testStream._totalBytesRead / time.TotalSeconds;
                // Example: 10 MB read in 20 s gives 524,288 bytes per second, so the result is
                // 31,457,280 bytes (30 MB). With zero elapsed time, the initial size is kept.
                if (time.TotalSeconds > 0) chunkSize = bytesPerSecond * 60; // 60s upload
            }

            return Convert.ToInt64(chunkSize);
        }

    }
}

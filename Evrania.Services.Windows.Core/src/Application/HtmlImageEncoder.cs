using System;
using System.IO;
using System.Text;

namespace Evrania.Services.Windows.Core.Application
{
    /// <summary>
    /// See <a href="https://developer.mozilla.org/en-US/docs/Web/HTML/Element/img">HTML img element</a>
    /// </summary>
    internal class HtmlImageEncoder
    {
        private readonly byte[] _imageBytes;

        /// <summary>
        /// Reads the whole image stream into memory.
        /// </summary>
        /// <param name="imageStream">Stream holding the image bytes</param>
        public HtmlImageEncoder(Stream imageStream)
        {
            if (imageStream == null) throw new ArgumentNullException(nameof(imageStream));

            var memoryStream = new MemoryStream();
            // CopyTo reads from the current position, so earlier bytes are skipped; the source
            // stream is left at its end and stays open.
            imageStream.CopyTo(memoryStream);
            memoryStream.Position = 0; //set read head back to start
            _imageBytes = memoryStream.ToArray();
        }

        /// <summary>
        /// Html img element [a href="https://developer.mozilla.org/en-US/docs/Web/HTML/Element/img"]src attribute[/a]
        /// Embeds base64 encoded image png or jpeg
        /// </summary>
        public string Base64ImgSrcEncode()
        {
            var encoded = new StringBuilder();

            //<img src="data:image/png;base64,xxx"
            encoded.Append("data:image/png;base64,");
            // Base64 yields 4 characters per 3 bytes, rounded up, e.g. 3000 bytes become 4000
            // characters; an empty stream gives just the prefix.
            encoded.Append(Convert.ToBase64String(_imageBytes));

            return encoded.ToString();
        }
    }
}

using System.Globalization;
using System.Threading;
using Evrania.Services.Outlook.UI.Controls.Converters;
using Xunit;

namespace Evrania.Services.Outlook.UI.Controls.Tests
{
    public class ConverterHelperTests
    {
        /// <summary>
        /// The message lists show each subject on one line and each size as a short text.
        /// </summary>
        [Fact]
        public void FormatsSubjectAndSizeForTheMessageList()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            Assert.Equal("Re: offer for next week", "Re: offer\r\nfor\nnext\rweek".StripInlineReturn());
            Assert.Null(ConverterHelper.StripInlineReturn(null));
            Assert.Equal("512 B", 512L.ByteSize());
            Assert.Equal("1.5 kB", 1536L.ByteSize());
        }
    }
}

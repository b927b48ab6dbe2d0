using System;
using Xunit;

namespace Evrania.Services.Windows.Common.Tests
{
    public class MailDateTests
    {
        [Theory]
        [InlineData("Tue, 15 Sep 2020 17:45:30 +0200", Rfc2822Impl.Legacy, 15)]
        [InlineData("15 Sep 2020 17:45:30 EST", Rfc2822Impl.Relaxed, 22)]
        [InlineData("15 Sep 2020 17:45:30 EST (Eastern Standard Time)", Rfc2822Impl.Legacy, 22)]
        public void ParsesAMailDateToUtc(string header, Rfc2822Impl algorithm, int utcHour)
        {
            DateTime date;
            Assert.True(Rfc2822Utils.TryParseDate(header, out date, algorithm));
            Assert.Equal(new DateTime(2020, 9, 15, utcHour, 45, 30, DateTimeKind.Utc), date);
        }

        [Fact]
        public void AMailDateIsWrittenWithItsWeekday()
        {
            const string header = "Tue, 15 Sep 2020 17:45:30 +0200";
            Assert.Equal(header, Rfc2822Utils.ParseCalendarDate(header, Rfc2822Impl.Legacy).ToRfc2822());
        }

        [Fact]
        public void TextThatIsNoDateDoesNotParse()
        {
            DateTime date;
            Assert.False(Rfc2822Utils.TryParseDate("no date in here", out date));
            Assert.Equal(DateTime.MinValue, date);
        }
    }
}

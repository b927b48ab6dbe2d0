using System.IO;
using Evrania.Services.Common;
using Xunit;

namespace Evrania.Tests
{
    public class HashUtilsTests
    {
        [Fact]
        public void CalculatesTheMd5OfAFileAsLowerCaseHex()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "abc");
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashUtils.CalculateFileMd5(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

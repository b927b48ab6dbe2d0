using Evrania.Services.Common;
using Xunit;

namespace Evrania.Tests
{
    public class FileUtilsTests
    {
        [Fact]
        public void GetFileNameIgnoresASlashInTheQuery()
        {
            Assert.Equal("file.txt", FileUtils.GetFileName("http://host/dir/file.txt?path=a/b"));
        }
    }
}

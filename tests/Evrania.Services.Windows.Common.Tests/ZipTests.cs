using System;
using System.IO;
using System.Linq;
using Evrania.Services.Windows.Common.Zip;
using Evrania.Services.Windows.Interfaces;
using Xunit;

namespace Evrania.Services.Windows.Common.Tests
{
    public class ZipTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string _file;

        public ZipTests()
        {
            Directory.CreateDirectory(_dir);
            _file = Path.Combine(_dir, "notes.txt");
            File.WriteAllText(_file, "file content");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static string Read(Stream stream)
        {
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Theory]
        [InlineData(ZipFactory.ZipType.Native)]
        public void ZipsFilesAndReadsThemBack(ZipFactory.ZipType zipType)
        {
            var zipPath = Path.Combine(_dir, "archive.zip");
            IZipper zipper = ZipFactory.CreateZipper(zipType, zipPath, true);
            Assert.True(zipper.AddEntry(_file));
            Assert.True(zipper.AddEntry("config.xml", "<settings />"));

            IZipper reopened = ZipFactory.CreateZipper(zipType, zipPath, false);
            Assert.Equal(new[] { "config.xml", "notes.txt" }, reopened.GetEntryIds().OrderBy(id => id));
            Assert.Equal("file content", Read(reopened.GetEntry("notes.txt")));
            Assert.Equal("<settings />", Read(reopened.GetEntry("config.xml")));
            Assert.Null(reopened.GetEntry("missing.txt"));
        }

        [Fact]
        public void ZipsIntoMemoryAsAPlainZipArchive()
        {
            IZipper zipper = ZipFactory.CreateZipper(ZipFactory.ZipType.MemoryStream, null);
            Assert.True(zipper.AddEntry(_file));

            IZipper reader = ZipFactory.CreateZipper(ZipFactory.ZipType.SharpZip, zipper.ZipStream);
            Assert.Equal("file content", Read(reader.GetEntry("notes.txt")));
        }

        [Fact]
        public void XceedZipperIsRefusedAsUnlicensed()
        {
            Assert.Null(ZipFactory.CreateZipper(ZipFactory.ZipType.Xceed, Path.Combine(_dir, "x.zip")));
        }
    }
}

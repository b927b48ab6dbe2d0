// Stand-in for Xceed Compression (Xceed.Compression): the compression methods and levels 002 XceedPack maps
// ZipperCompressionMethod/Level to.
namespace Xceed.Compression
{
    public enum CompressionMethod
    {
        Stored,
        Deflated,
        BZip2,
        BWT,
        LZMA,
        PPMd
    }

    public enum CompressionLevel
    {
        None,
        Lowest,
        Normal,
        Highest
    }
}

/*
 * Names three kinds of security buffer by fixed integer values, with Empty as zero.
 */
namespace Evrania.Windows.Security.Sspi.Model
{
    public enum SecurityBufferType
    {
        Empty = 0,
        Data = 1,
        Token = 2,
    }
}

/*
 * Orders URL scan strictness from Relaxed (0) through Moderate to Aggressive (2).
 */
namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum TtpUrlScanLevel
    {
        Relaxed,
        Moderate,
        Aggressive
    }
}

namespace Evrania.Services.Outlook.Extension.Capabilities
{
    /// <summary>
    /// The settings of the earlier add-in generation. The service agent hands out an instance once the user
    /// environment is available and <see cref="Empty"/> before; nothing is read into it.
    /// </summary>
    public class LegacySettings
    {
        public static LegacySettings Empty
        {
            get { return new LegacySettings(); }
        }
    }
}

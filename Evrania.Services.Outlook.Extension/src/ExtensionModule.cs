namespace Evrania.Services.Outlook.Extension
{
    /// <summary>
    /// ExtensionModule class
    /// </summary>
    public class ExtensionModule
    {
    }
}

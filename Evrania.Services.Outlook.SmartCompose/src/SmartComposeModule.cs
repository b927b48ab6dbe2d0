/*
 * Declares a module whose only member is an empty constructor.
 */
namespace Evrania.Services.Outlook.SmartCompose
{
    public class SmartComposeModule
    {
        public SmartComposeModule()
        {
        }
    }
}

/*
 * Declares an empty public class, CoreModule, with no members or behaviour.
 */
namespace Evrania.Services.Outlook.UI.Modules.Core
{
    public class CoreModule()
    {
    }
}

/*
 * Empty placeholder class in the policy module's namespace.
 */
namespace Evrania.Services.Outlook.UI.Modules.Policy
{
    public class PolicyModule
    {
    }
}

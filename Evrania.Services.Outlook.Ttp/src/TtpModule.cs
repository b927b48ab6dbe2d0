/*
 * Declares an empty public class with no members, state or behaviour.
 */
namespace Evrania.Services.Outlook.Ttp
{
    public class TtpModule
    {
    }
}


/*
 * Holds two values, Primary as 0 and Active as 1, so default(RetainFilterType) is Primary.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public enum RetainFilterType
    {
        Primary,
        Active,
    }
}

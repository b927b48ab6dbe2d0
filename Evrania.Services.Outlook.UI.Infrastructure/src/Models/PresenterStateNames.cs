/*
 * Names the two display states of a presenter: collapsed or expanded.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum PresenterStateNames
    {
        Collapsed,
        Expanded,
    }
}

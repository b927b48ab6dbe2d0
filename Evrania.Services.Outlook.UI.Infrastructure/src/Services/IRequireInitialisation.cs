/*
 * Gives services a single Initialise call whose optional data argument defaults to null.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IRequireInitialisation
    {
        void Initialise(object data = null);
    }
}

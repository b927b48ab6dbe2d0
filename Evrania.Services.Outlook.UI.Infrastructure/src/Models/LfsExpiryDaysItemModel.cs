/*
 * Pairs a day count with its display text; only the constructor assigns them, since both setters
 * are private.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public struct LfsExpiryDaysItemModel
    {
        public LfsExpiryDaysItemModel(int days, string displayText)
        {
            Days = days;
            DisplayText = displayText;
        }
        
        public int Days { get; private set; }

        public string DisplayText { get; private set; }
    }
}

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The filter text typed over a list (its tokens split by FilterSeparator) and the chosen filter option.
    /// </summary>
    public class FilterContext : IFilterContext
    {
        public string Filter { get; set; }

        public string FilterSeparator { get; set; }

        public object FilterOption { get; set; }

        public bool IsDefaultState { get; set; }
    }
}

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    ///     Represents a <see cref="string"/> based Default <see cref="IFilterComposerDataViewModel"/>
    /// </summary>
    public class DefaultFilterComposerDataViewModel : BaseFilterComposerDataViewModel
    {
        /// <summary>
        ///     Default Constructor
        /// </summary>
        /// <param name="category"><see cref="DataContainerCategoryNames"/></param>
        public DefaultFilterComposerDataViewModel(DataContainerCategoryNames category) : base(category){}

        /// <summary>
        ///     Is Filter Composer at its default state?
        /// </summary>
        public override bool IsDefaultState => string.IsNullOrWhiteSpace(Filter); 
    }
}

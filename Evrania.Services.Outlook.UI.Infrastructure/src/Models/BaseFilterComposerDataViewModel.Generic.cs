using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// A filter composer whose options are the members of one enum: FilterOptions and CurrentFilterOption are the
    /// base's values seen as that enum (no current option reads as null).
    /// </summary>
    public abstract class BaseFilterComposerDataViewModel<T> : BaseFilterComposerDataViewModel
        where T : struct
    {
        protected BaseFilterComposerDataViewModel(DataContainerCategoryNames category)
            : base(category)
        {
        }

        public new T? CurrentFilterOption
        {
            get { return (T?)base.CurrentFilterOption; }
            set { base.CurrentFilterOption = value; }
        }

        public new IEnumerable<T> FilterOptions
        {
            get { return base.FilterOptions?.Cast<T>(); }
            set { base.FilterOptions = value?.Cast<object>().ToList(); }
        }
    }
}

/*
 * A header view model whose constructor sets a fixed breadcrumb.
 */
namespace Evrania.Services.Outlook.UI.Modules.Core.Header
{
    class MoqHeaderViewModel : HeaderViewModel
    {
        public MoqHeaderViewModel() : base()
        {
            Breadcrumb = "Compose>You";
        }
    }
}

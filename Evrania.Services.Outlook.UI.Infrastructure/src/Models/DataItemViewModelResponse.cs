using System;
using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// One page of a list fetch: the id of the request it answers (the data container drops answers to requests it
    /// no longer waits for), the items, and where the next page starts (null when there is none).
    /// </summary>
    public class DataItemViewModelResponse
    {
        public Guid RequestId { get; set; }

        public List<IDataItemViewModel> List { get; set; }

        public NextPageMetadata NextPageMetadata { get; set; }
    }
}

using System;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The id of the latest list request; a response carrying another id is stale.
    /// </summary>
    public class RequestContext : IRequestContext
    {
        public Guid Id { get; set; }
    }
}

/*
 * Holds the Guid that identifies a request in IContext.
 */
using System;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IRequestContext
    {
        #region Public Properties

        Guid Id { get; set; }

        #endregion
    }
}

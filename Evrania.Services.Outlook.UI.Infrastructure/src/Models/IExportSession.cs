/*
 * Declares an export session with a numeric id, an overall status, a destination path item, and a
 * set of string tokens whose count and completion figures it reports. Tokens are added in batches,
 * one token's status can be updated, and tokens can be queried by status. Start, cancel, pause and
 * resume calls each return a bool.
 */
using System.Collections.Generic;
using Evrania.Services.Outlook.Extension.Server.Interfaces;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IExportSession
    {
        #region Public Properties

        int Id { get; }

        ExportStatusNames Status { get; }

        PathItem Destination { get; }

        IEnumerable<string> Tokens { get; }

        int TokenCount { get; }

        int CompletionPercentage { get; }

        int CompletionCount { get; }

        #endregion

        #region Public Methods

        IEnumerable<string> QueryTokens(ExportStatusNames status);

        void AddTokens(IEnumerable<string> tokens);

        bool UpdateToken(string token, ExportStatusNames newStatus);

        bool Start();

        bool Cancel();

        bool Pause();

        bool Resume();

        #endregion
    }

    #endregion
}

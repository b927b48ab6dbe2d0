using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Reads held mail for personal or moderated users, page by page, and releases or rejects items
    /// by token.
    /// </summary>
    internal interface IHoldQueueRepository
    {
        /// <summary>
        /// Gets the on hold items for a personal user.
        /// </summary>
        /// <param name="address">The address of a personal user.</param>
        /// <param name="pageSize">The page size.</param>
        /// <param name="nextPageToken">The next page token.</param>
        /// <returns>A collection of on hold items.</returns>
        HoldQueueItemResult GetPersonalOnHoldItems(string address, int pageSize, string nextPageToken);

        /// <summary>
        /// Gets the on hold items for a moderated user.
        /// </summary>
        /// <param name="address">The address of a moderated user.</param>
        /// <param name="pageSize">The page size.</param>
        /// <param name="nextPageToken">The next page token.</param>
        /// <returns>A collection of on hold items.</returns>
        HoldQueueItemResult GetModeratedOnHoldItems(string address, int pageSize, string nextPageToken);

        /// <summary>
        /// Releases on hold items.
        /// </summary>
        /// <param name="tokens">The tokens of items to release.</param>
        void ReleaseHoldQueueItems(IEnumerable<string> tokens);

        /// <summary>
        /// Rejects on hold items.
        /// </summary>
        /// <param name="tokens">The tokens of items to reject.</param>
        /// <param name="notify">Send a notification.</param>
        void RejectHoldQueueItems(IEnumerable<string> tokens, bool notify);

        /// <summary>
        /// Rejects on hold items with a given reason.
        /// </summary>
        /// <param name="tokens">The tokens of items to reject.</param>
        /// <param name="reason">The reason for rejection.</param>
        /// <param name="narrative">The details for rejection.</param>
        /// <param name="notify">Send a notification.</param>
        void RejectHoldQueueItemsWithReason(IEnumerable<string> tokens, string reason, string narrative, bool notify);
    }
}

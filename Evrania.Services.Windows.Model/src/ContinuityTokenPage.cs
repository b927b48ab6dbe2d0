/*
 * Describes one page of continuity tokens between a previous and last message id, holding its own
 * token list and summarizing the page as text.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Windows.Model
{
    public class ContinuityTokenPage
    {
        public ContinuityTokenPage(string previousMessageId, string lastMessageId, 
                                   IEnumerable<ContinuityToken> tokens)
        {
            PreviousMessageId = previousMessageId;
            LastMessageId = lastMessageId;
            // Copying into a new list snapshots the caller's sequence; null stays null instead of
            // becoming empty.
            Tokens = tokens == null ? null : new List<ContinuityToken>(tokens);
        }

        public string PreviousMessageId { get; }

        public string LastMessageId { get;  }

        public IEnumerable<ContinuityToken> Tokens { get; }

        public override string ToString()
        {
            // A null token list is reported as 0 tokens.
            return $"PreviousMessageId: {PreviousMessageId} => LastMessageId: {LastMessageId}, {(Tokens == null ? 0 : Tokens.Count())} tokens";
        }
    }
}

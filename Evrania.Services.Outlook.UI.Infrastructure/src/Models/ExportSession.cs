using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server.Interfaces;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     Represents an Export Session
    /// </summary>
    public class ExportSession : IExportSession
    {
        /// <summary>
        /// A single logger per type, shared by all sessions; it writes only when debug logging is
        /// enabled.
        /// </summary>
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ExportSession>();

        #region Fields

        /// <summary>
        ///     Tokens to export
        /// </summary>
        private IDictionary<string, ExportStatusNames> _tokens = new Dictionary<string, ExportStatusNames>();

        #endregion

        #region Constructor

        /// <summary>
        ///     New Instance
        /// </summary>
        /// <param name="id">Id for this Session</param>
        /// <param name="destination">Destination folder to export to</param>
        /// <param name="tokens">Tokens to export</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="destination" /> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="tokens" /> is null</exception>
        public ExportSession(int id,
            PathItem destination,
            IEnumerable<string> tokens)
        {
            // Destination is checked first because its Name is used in log messages and ToString.
            if (destination == null)
                throw new ArgumentNullException(nameof(destination));

            if (tokens == null)
                throw new ArgumentNullException(nameof(tokens));

            Id = id;
            Destination = destination;

            // Tokens are added through AddTokens, so duplicates are dropped and every new token
            // starts as Queued.
            AddTokens(tokens);
        }

        #endregion

        #region IExportSession Member Implementations

        /// <summary>
        ///     Session Identifier
        /// </summary>
        public int Id { get; }

        /// <summary>
        ///     Export Session Status
        /// </summary>
        public ExportStatusNames Status { get; private set; }

        /// <summary>
        ///     Session Destination (to export to)
        /// </summary>
        public PathItem Destination { get; }

        /// <summary>
        ///     Tokens that are yet to be or have been exported
        /// </summary>
        public IEnumerable<string> Tokens => _tokens.Keys;

        /// <summary>
        ///     Easy Access Method for <see cref="Tokens" /> Count
        /// </summary>
        public int TokenCount => Tokens.Count();


        /// <summary>
        ///     Completion Percentage
        /// </summary>
        public int CompletionPercentage
        {
            get
            {
                if (TokenCount > 0)
                {
                    // Cancelled and Faulted count as done as well as Completed, so a session with
                    // failures can still reach 100.
                    var completed = _tokens.Count(kvp =>
                        kvp.Value == ExportStatusNames.Completed ||
                        kvp.Value == ExportStatusNames.Cancelled ||
                        kvp.Value == ExportStatusNames.Faulted);

                    // The division runs in double and is cut down to int, e.g. 1 of 3 done gives
                    // 33, 2 of 3 gives 66.
                    return (int)(((double)completed / TokenCount) * 100.0);
                }

                return 0;
            }
        }

        public int CompletionCount
        {
            get
            {
                if (TokenCount > 0)
                {
                    var completed = _tokens.Count(kvp =>
                        kvp.Value == ExportStatusNames.Completed ||
                        kvp.Value == ExportStatusNames.Cancelled ||
                        kvp.Value == ExportStatusNames.Faulted);

                    return completed;
                }

                return 0;
            }
        }

        /// <summary>
        ///     Query Tokens for a given <see cref="ExportStatusNames" />
        /// </summary>
        /// <param name="status"><see cref="ExportStatusNames" /></param>
        /// <returns>
        ///     List containing all Tokens that are in the given <paramref name="status" /> else
        ///     empty list
        /// </returns>
        public IEnumerable<string> QueryTokens(ExportStatusNames status)
        {
            return _tokens != null
                ? _tokens.Where(kvp => kvp.Value == status).Select(kvp => kvp.Key)
                : new List<string>();
        }

        /// <summary>
        ///     Add missing <paramref name="tokens" />
        /// </summary>
        /// <param name="tokens">List of tokens</param>
        public void AddTokens(IEnumerable<string> tokens)
        {
            // A finished session refuses new tokens, so its token set and percentage cannot change
            // after it ends.
            if (Status == ExportStatusNames.Completed ||
                Status == ExportStatusNames.Cancelled ||
                Status == ExportStatusNames.Faulted)
                return;

            if (tokens == null || !tokens.Any())
                return;

            if (_tokens == null)
                _tokens = new Dictionary<string, ExportStatusNames>();

            foreach (var token in tokens)
            {
                // A repeated token keeps its present status instead of being reset to Queued.
                if (!_tokens.ContainsKey(token))
                    _tokens.Add(token, ExportStatusNames.Queued);
                else if (Log.IsDebugEnabled)
                    Log.Debug($"{nameof(ExportSession)}.{nameof(AddTokens)}() - Token \"{token}\" already in Token list for Session to \"{Destination.Name}\"");
            }
        }

        /// <summary>
        ///     Updates a Token's <see cref="ExportStatusNames" />
        /// </summary>
        /// <param name="token">Item's Token</param>
        /// <param name="newStatus">New Status</param>
        /// <returns>
        ///     Returns <c>true</c> if the <see cref="ExportStatusNames" /> of the
        ///     specified <paramref name="token" /> has been updated else returns
        ///     <c>false</c>
        /// </returns>
        /// <remarks>When importing a new <see cref="ExportStatusNames" /> will be added/updated in
        /// dictionary regardless</remarks>
        public bool UpdateToken(string token, ExportStatusNames newStatus)
        {
            if (!string.IsNullOrWhiteSpace(token) && _tokens != null)
            {
                // An unknown token changes nothing, yet the method still goes on to the completion
                // check and returns true.
                if (_tokens.ContainsKey(token))
                {
                    // Update Token's Status
                    _tokens[token] = newStatus;
                }

                // check if all are Completed
                if (Status != ExportStatusNames.Cancelled && _tokens.All(kvp =>
                    kvp.Value == ExportStatusNames.Completed ||
                    kvp.Value == ExportStatusNames.Cancelled ||
                    kvp.Value == ExportStatusNames.Faulted))
                {
                    // Update Session as Completed
                    Status = ExportStatusNames.Completed;
                }
                // True means the token was non-blank and the map existed, not that a known token
                // was found.
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Start the Session
        /// </summary>
        public bool Start()
        {
            // Update Session Status
            if (Status == ExportStatusNames.Pending || Status == ExportStatusNames.Paused)
            {
                Status = ExportStatusNames.Started;
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Cancel the Session
        /// </summary>
        public bool Cancel()
        {
            if (Log.IsDebugEnabled)
                Log.Debug($"Cancel() - Cancelling {TokenCount} Tokens for '{Destination.Name}'...");

            if (Status != ExportStatusNames.Cancelled)
            {
                // ToList copies the keys first, because UpdateToken writes to the dictionary while
                // they are enumerated.
                Tokens.ToList().ForEach(t => UpdateToken(t, ExportStatusNames.Cancelled));

                if (Log.IsDebugEnabled)
                    Log.Debug($"Cancel() - Cancelled {_tokens.Count(t => t.Value == ExportStatusNames.Cancelled)} Tokens for '{Destination.Name}'...");

                // Status is set after the token loop, so the Completed status that UpdateToken may
                // set on the last token is replaced by Cancelled.
                Status = ExportStatusNames.Cancelled;
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Pause the Session
        /// </summary>
        public bool Pause()
        {
            // Update Session Status
            if (Status == ExportStatusNames.Started)
            {
                Status = ExportStatusNames.Paused;
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Resume the Session
        /// </summary>
        public bool Resume()
        {
            if (Status == ExportStatusNames.Paused)
            {
                // Update Session Status & Process Session
                Start();
                return true;
            }
            return false;
        }

        #endregion

        #region Object Member Overrides

        /// <summary>
        ///     Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>
        ///     true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // ReSharper disable once CanBeReplacedWithTryCastAndCheckForNull
            return (obj is IExportSession &&
                    Id.Equals(((IExportSession)obj).Id));
        }

        /// <summary>
        ///     Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        ///     A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        ///     Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>
        ///     A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </returns>
        public override string ToString() => $"Id:{Id}, Status:{Status}, Tokens:{Tokens.Count()}, Destination:{Destination.Name}";

        #endregion
    }
}

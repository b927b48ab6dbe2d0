/*
 * Maps continuity token payloads onto the model ContinuityToken, one at a time or as a sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class ContinuityTokenRaw
    {
        [DataMember(Name = "messageId")]
        public string Token { get;set; }

        [DataMember(Name = "continuityId")]
        public string ContinuityId { get;set; }

        [DataMember(Name = "smash")]
        public string Smash { get;set; }

        /// <summary>
        /// Only Token and Smash reach the model object, so ContinuityId stays on this raw type.
        /// </summary>
        public ContinuityToken ToContinuityToken()
        {
            return new ContinuityToken(Token, Smash);
        }

        /// <summary>
        /// Select is lazy, so conversion reruns on each enumeration, and a null element throws only
        /// when reached.
        /// </summary>
        public static IEnumerable<ContinuityToken> ToContinuityTokens(IEnumerable<ContinuityTokenRaw> tokens)
        {
            return tokens.Select(t => t.ToContinuityToken());
        }
    }
}

/*
 * Base token carrying its text, start and end positions and a white highlight. CreateToken chooses
 * LogicalOperatorTokenData when TokenHelper.IsMuseLogicalOperator accepts the text, otherwise
 * TextTokenData, and CreateTextToken builds a TextTokenData with a given color.
 */
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public class TokenData
    {
        /// <summary>
        /// Returns a new instance on every read, so changing one copy leaves the others untouched;
        /// EndIndex stays 0.
        /// </summary>
        public static TokenData Empty => new TokenData
        {
            StartIndex = 0,
            Token = string.Empty
        };

        public string Token { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }

        /// <summary>
        /// The highlight color based on this token.
        /// </summary>
        public virtual Color HighlightColor => Colors.White;

        public static TokenData CreateToken(string token, int startIndex, int endIndex)
        {
            // Text tokens built here use the parameterless constructor, so they get the default
            // light blue highlight.
            if (TokenHelper.IsMuseLogicalOperator(token, true))
                return new LogicalOperatorTokenData { StartIndex = startIndex, Token = token, EndIndex = endIndex };

            return new TextTokenData { StartIndex = startIndex, Token = token, EndIndex = endIndex };
        }

        public static TokenData CreateTextToken(string token, int startIndex, int endIndex, Color highlightColor)
        {
            return new TextTokenData(token, startIndex, endIndex, highlightColor);
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}

/*
 * Token for plain text whose highlight color is set per instance, light blue by default; its text
 * form wraps the token in parentheses.
 */
using System;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public class TextTokenData : TokenData
    {
        private readonly Color _highlightColor;

        public TextTokenData()
        {
            _highlightColor = Colors.LightBlue;
        }

        public TextTokenData(string token, int startIndex, int endIndex, Color highlightColor)
        {
            Token = token;
            StartIndex = startIndex;
            EndIndex = endIndex;
            _highlightColor = highlightColor;
        }

        public override Color HighlightColor => _highlightColor;

        public override string ToString()
        {
            var value = Token;
            // Example: "abc" becomes "(abc)", "(abc" becomes "(abc)", and "(abc)" is returned
            // unchanged.
            if (!value.StartsWith("("))
                value = $"({value}";

            if (!value.EndsWith(")"))
                value = $"{value})";

            return value;
        }
    }
}

/*
 * Draws a label's text word by word and fills a highlight-colour box behind each word that matches
 * one of HighlightWords, ignoring case. When either text is blank, it uses ordinary label painting
 * instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Evrania.Services.Outlook.SmartCompose.Settings;

namespace Evrania.Services.Outlook.SmartCompose.Controls
{
    public class HighlightLabel : Label
    {
        private const int _wordPadding = 4;

        public string HighlightWords { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.HighlightWords) && !string.IsNullOrWhiteSpace(this.Text))
            {
                // Matching compares whole words after lower-casing both sides, so "Report," with a
                // comma does not match "report".
                var words = this.HighlightWords.ToLowerInvariant().Split(' ');
                var displayedWords = this.Text.Split(' ');

                var renderingLeftOffset = 1;
                var renderingTopOffset = 1;

                foreach (var displayedWord in displayedWords)
                {
                    var wordSize = TextRenderer.MeasureText(displayedWord, this.Font);

                    var containsWord = words.Contains(displayedWord.ToLowerInvariant());

                    if (containsWord)
                    {
                        // The box starts one pixel inside the left padding and spans the full
                        // label height; a word measured 50 wide gets a box 44 wide (50 - 8 + 2) at
                        // offset + 3.
                        using (var fillBrush = new SolidBrush(SmartComposeSettings.HighlightColor))
                            e.Graphics.FillRectangle(fillBrush, renderingLeftOffset + _wordPadding - 1, renderingTopOffset, wordSize.Width - _wordPadding * 2 + 2, this.Height);

                        TextRenderer.DrawText(e.Graphics, displayedWord, this.Font, new Point(renderingLeftOffset, renderingTopOffset), Color.Black, TextFormatFlags.WordEllipsis);
                    }
                    else
                    {
                        TextRenderer.DrawText(e.Graphics, displayedWord, this.Font, new Point(renderingLeftOffset, renderingTopOffset), Color.Black, TextFormatFlags.WordEllipsis);
                    }

                    // The split removed the spaces, so each word moves right by its measured width
                    // minus _wordPadding; this trims the padding the measurement adds to each
                    // word.
                    renderingLeftOffset += wordSize.Width - _wordPadding;
                }
            }
            else
            {
                base.OnPaint(e);
            }
        }
    }
}

namespace Evrania.Services.Outlook.UI.Controls
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Complete code block for a custom contorl HighlightingTextblock
    /// This control reads a string value and highlights the list of string tokens provided by a property "HighlightTokens". The control also exposes a property
    /// "MatchCount" which gives the count of tokens available in the text.
    /// </summary>
    [TemplatePart(Name = "PART_HighlightTokensblock", Type = typeof(TextBlock))]
    public class HighlightingTextBlock : Control
    {
        #region Public properties

        // Property to provide information about the number of tokens that matched in the text.
        private static readonly DependencyPropertyKey MatchCountPropertyKey;
        public int MatchCount
        {
            get => (int)GetValue(MatchCountProperty);
            protected set => SetValue(MatchCountPropertyKey, value);
        }

        // Contract to expose text in the text block
        public static readonly DependencyProperty MatchCountProperty;
        public static readonly DependencyProperty TextProperty;
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        // Call back on change of text to refresh the view
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var highlightingTextBlock = (HighlightingTextBlock)d;
            // A text change is rendered with the tokens already set.
            highlightingTextBlock?.ProcessTextChanged(e.NewValue as string, highlightingTextBlock.HighlightTokens);
        }

        // Contract to expose text wrapping property in the text block
        public static readonly DependencyProperty TextWrappingProperty;
        public TextWrapping TextWrapping
        {
            get => (TextWrapping)GetValue(TextWrappingProperty);
            set => SetValue(TextWrappingProperty, value);
        }

        // Contract to expose text trimming property in the text block
        public static readonly DependencyProperty TextTrimmingProperty;
        public TextTrimming TextTrimming
        {
            get => (TextTrimming)GetValue(TextTrimmingProperty);
            set => SetValue(TextTrimmingProperty, value);
        }

        // Contract to expose the list of highlight tokens in the text block
        public static readonly DependencyProperty HighlightTokensProperty;
        public IList<string> HighlightTokens
        {
            get => (IList<string>)GetValue(HighlightTokensProperty);
            set => SetValue(HighlightTokensProperty, value);
        }

        // Call back on change of the token list to refresh the view
        private static void OnHighlightTokensPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var highlightingTextBlock = (HighlightingTextBlock)d;
            // This fires only when a different list instance is assigned. Adding to or removing
            // from the same list does not re-render.
            highlightingTextBlock?.ProcessTextChanged(highlightingTextBlock.Text, e.NewValue as IList<string>);
        }

        // Contract to expose the Foreground brush to hightlight tokens
        public static readonly DependencyProperty HighlightForegroundProperty;
        public Brush HighlightForeground
        {
            get => (Brush)GetValue(HighlightForegroundProperty);
            set => SetValue(HighlightForegroundProperty, value);
        }

        // Contract to expose the Background brush to hightlight tokens
        public static readonly DependencyProperty HighlightBackgroundProperty;
        public Brush HighlightBackground
        {
            get => (Brush)GetValue(HighlightBackgroundProperty);
            set => SetValue(HighlightBackgroundProperty, value);
        }
        #endregion

        /// <summary>
        /// Looks up the templated text block and renders the current text with its highlight tokens.
        /// </summary>
        public override void OnApplyTemplate()
        {
            this._highlightTokensBlock = this.GetTemplateChild(HighlightTokensblockName) as TextBlock;
            if (this._highlightTokensBlock == null)
            {
                return;
            }

            this.ProcessTextChanged(this.Text, this.HighlightTokens);
        }

        #region Additional internal members
        // UI Block name for text block which would highlight tokens provided.
        private const string HighlightTokensblockName = "PART_HighlightTokensblock";

        // Local instance of text block which would contain various highlight code blocks.
        private TextBlock _highlightTokensBlock;


        #endregion

        #region Contract Dependency property definitions

        /// <summary>
        /// Static constructor which registers the dependency properties and overrides the default style key so the generic style is used.
        /// </summary>
        static HighlightingTextBlock()
        {
            // The key is kept private, so only this class can set MatchCount.
            MatchCountPropertyKey = DependencyProperty.RegisterReadOnly(nameof(MatchCount), typeof(int), typeof(HighlightingTextBlock), new PropertyMetadata(0));
            MatchCountProperty = MatchCountPropertyKey.DependencyProperty;

            // The empty-string default means an unset Text renders nothing.
            TextProperty = TextBlock.TextProperty.AddOwner(typeof(HighlightingTextBlock), new PropertyMetadata(string.Empty, OnTextPropertyChanged));

            TextWrappingProperty = TextBlock.TextWrappingProperty.AddOwner(typeof(HighlightingTextBlock), new PropertyMetadata(TextWrapping.NoWrap));

            TextTrimmingProperty = TextBlock.TextTrimmingProperty.AddOwner(typeof(HighlightingTextBlock), new PropertyMetadata(TextTrimming.None));

            HighlightTokensProperty = DependencyProperty.Register(nameof(HighlightTokens), typeof(IList<string>), typeof(HighlightingTextBlock), new PropertyMetadata(null, OnHighlightTokensPropertyChanged));

            HighlightForegroundProperty = DependencyProperty.Register(nameof(HighlightForeground), typeof(Brush), typeof(HighlightingTextBlock), new PropertyMetadata(Brushes.White));

            HighlightBackgroundProperty = DependencyProperty.Register(nameof(HighlightBackground), typeof(Brush), typeof(HighlightingTextBlock), new PropertyMetadata(Brushes.Blue));

            // The control renders only if its default style supplies a TextBlock named
            // PART_HighlightTokensblock. Without it, OnApplyTemplate returns early.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HighlightingTextBlock), new FrameworkPropertyMetadata(typeof(HighlightingTextBlock)));
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// process text changed event and re-render. Include logic to select the right path
        /// for processing the tokens and rendering.
        /// </summary>
        /// <param name="mainText"></param>
        /// <param name="highlightTokens"></param>
        private void ProcessTextChanged(string mainText, IList<string> highlightTokens)
        {
            // The property callbacks can fire before the template is applied. OnApplyTemplate
            // renders again with the current values.
            if (this._highlightTokensBlock == null)
            {
                return;
            }

            // Old runs are removed first; otherwise each change would append to the previous
            // rendering.
            this._highlightTokensBlock.Inlines.Clear();

            // The count is reset before any early return, so empty text or an empty token list
            // reports 0.
            this.SetValue(MatchCountPropertyKey, 0);

            // Whitespace-only text renders nothing at all, not even the whitespace.
            if (string.IsNullOrWhiteSpace(mainText))
            {
                return;
            }

            if (highlightTokens == null || highlightTokens.Count <= 0)
            {
                var run = new Run(mainText);
                this._highlightTokensBlock.Inlines.Add(run);
                return;
            }

            if (highlightTokens != null && highlightTokens.Count == 1)
            {
                this.ProcessSingleToken(mainText, highlightTokens[0]);
                return;
            }

            // Note multi-token highlight processing is not optimized
            // For large texts, performance will be lower.
            this.ProcessMultiToken(mainText, highlightTokens);
        }

        /// <summary>
        /// Process single token does a simple string search based on a span based on
        /// 1) total length of the token
        /// 2) Current position in the search string.
        /// For example "ABC" in "ACABCBD" would have search tocken length = 3.
        /// 
        /// Approach would be to start at 0 in the larger block. Find the next match for 3. if found at 3
        /// then get run for both sides of the positions [0-2] and [3-5] together. Then move by token length.
        /// move forward to search from [6] on the larger string. We end search @ position = -1 =&gt; in this
        /// last case we add the remaining text at the end whether its 0 or length-1
        /// </summary>
        /// <param name="mainText"></param>
        /// <param name="highlightToken"></param>
        private void ProcessSingleToken(string mainText, string highlightToken)
        {
            // A null or empty single token renders the text unhighlighted with a count of 0.
            if (string.IsNullOrEmpty(highlightToken))
            {
                this._highlightTokensBlock.Inlines.Add(this.GetRunForText(mainText, false));
                return;
            }

            var i = 0;
            var hToken = highlightToken.Length;

            while (true)
            {
                var last = i;
                // last marks the start of text not yet emitted. Case is ignored, and each run
                // takes its characters from mainText, so the original casing is kept.
                i = mainText.IndexOf(highlightToken, i, System.StringComparison.InvariantCultureIgnoreCase);
                if (i == -1)
                {
                    // When there was no match, last is 0 and the whole text is emitted. When the
                    // text ends with a match, last equals the length and an empty run is added.
                    this._highlightTokensBlock.Inlines.Add(last > 0 ? this.GetRunForText(mainText.Substring(last, mainText.Length - last), false) : this.GetRunForText(mainText, false));
                    break;
                }

                // A match at the current position becomes a highlighted run, and the search moves
                // past it. A match further on first emits the plain gap; the next pass then finds
                // the match at last. For "ABC" in "ACABCBD": plain "AC", highlighted "ABC", then
                // plain "BD", giving MatchCount 1.
                if (last == i)
                {
                    this._highlightTokensBlock.Inlines.Add(this.GetRunForText(mainText.Substring(last, hToken), true));
                    // This counts occurrences, not distinct tokens. "ab ab" with "ab" gives 2.
                    this.SetValue(MatchCountPropertyKey, MatchCount + 1);
                    i += hToken;

                    continue;
                }

                this._highlightTokensBlock.Inlines.Add(this.GetRunForText(mainText.Substring(last, i - last), false));
            }
        }

        /// <summary>
        /// Multi token resolver uses complex regular expressions which can be expensive for performance. So
        /// caution needs to be exercised while using this method.
        /// Approach
        /// 1) Create a regular expression by "OR" ing each of the tokens
        /// 2) Split the text on that regular expression and add a run for each part, highlighted when the part
        /// is one of the tokens.
        /// Caveats: If the string and tokens are large, it can be expensive.
        /// </summary>
        /// <param name="mainText"></param>
        /// <param name="highlightTokens"></param>
        private void ProcessMultiToken(string mainText, IList<string> highlightTokens)
        {
            // The capture group makes Regex.Split keep the matched tokens in its output. Without
            // it the matches would be dropped. Escaping makes each token match literally. Where
            // tokens overlap at one position, the one earlier in the list wins: with "ab" and
            // "abc", "abcd" highlights "ab".
            var tokens = highlightTokens.Where(t => !string.IsNullOrEmpty(t)).ToList();
            var pattern = "(" + string.Join("|", tokens.Select(Regex.Escape).ToArray()) + ")";
            // Split can return empty strings at the ends or between adjacent matches. These become
            // empty, unhighlighted runs.
            var split = Regex.Split(mainText, pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            foreach (var item in split)
            {
                // A part is highlighted only if it equals one of the tokens, ignoring case.
                var isToken = tokens.Contains(item, System.StringComparer.OrdinalIgnoreCase);
                this._highlightTokensBlock.Inlines.Add(this.GetRunForText(item, isToken));
                if (isToken)
                {
                    this.SetValue(MatchCountPropertyKey, MatchCount + 1);
                }
            }
        }

        /// <summary>
        /// Retrieve a run with the appropriate styling specified by the bool isHighlighted.
        /// This gives us the ability to use the same method for rendering both token matched blocks and unmatched blocks.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="isHighlighted"></param>
        /// <returns></returns>
        private Run GetRunForText(string text, bool isHighlighted)
        {
            // Brushes are read when the run is built. Changing HighlightForeground,
            // HighlightBackground, Foreground or Background later has no effect until Text or
            // HighlightTokens change or the template is applied again. SemiBold applies to every
            // run, highlighted or not.
            var run =
                new Run(text)
                {
                    Foreground = isHighlighted ? this.HighlightForeground : this.Foreground,
                    Background = isHighlighted ? this.HighlightBackground : this.Background,
                    FontWeight = FontWeights.SemiBold
                };
            return run;
        }
        #endregion
    }
}

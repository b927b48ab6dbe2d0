/*
 * Draws a single-line breadcrumb. Text is split on a one-character Separator into tokens, and each
 * token becomes a styled Run in the template's PART_Textblock, with separator runs between tokens.
 * MeasureOverride splits the text and, while the trail is wider than the available width, replaces
 * the middle token with the Ellipsis string. It stops when the trail fits or only first, ellipsis
 * and last remain, and it stores the tokens and a trimming flag in private properties.
 * ArrangeOverride reads that state to rebuild the runs, so it relies on the measure pass that WPF
 * layout runs before it. Widths come from per-glyph advance widths, with FormattedText as a
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Provides simple trimming breadcrumb text
    /// </summary>
    [TemplatePart(Name = "PART_Textblock", Type = typeof(TextBlock))]
    [DefaultProperty("Text")]
    public class BreadCrumbBlock : Control
    {
        #region Fields

        /// <summary>
        /// Text of the narrow size-6 runs placed on each side of every separator.
        /// </summary>
        private const string Space = " ";
        private const string TextblockName = "PART_Textblock";

        /// <summary>
        /// Set in OnApplyTemplate from PART_Textblock; ArrangeOverride writes runs into it without
        /// a null check, so the applied template has to contain that part.
        /// </summary>
        private TextBlock _breadCrumbTextBlock;

        #region DependencyProperties
        /// <summary>
        /// Only Text, Ellipsis, Separator and SeparatorFontSize invalidate measure, which is where
        /// tokens are re-split and collapsed. The other token and separator style properties are
        /// flagged AffectsRender only, and the two foreground brushes carry no layout or render
        /// flags.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(BreadCrumbBlock),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty TokensForegroundProperty =
           DependencyProperty.Register("TokensForeground",
               typeof(Brush),
               typeof(BreadCrumbBlock),
               new PropertyMetadata(Brushes.Gray));

        public static readonly DependencyProperty TokensFontFamilyProperty =
            DependencyProperty.Register("TokensFontFamily", typeof(FontFamily), typeof(BreadCrumbBlock)
                , new FrameworkPropertyMetadata(new FontFamily("SegoeUI"), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty TokensFontSizeProperty =
          DependencyProperty.Register("TokensFontSize", typeof(double), typeof(BreadCrumbBlock),
              new FrameworkPropertyMetadata(14.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty TokensFontWeightProperty =
            DependencyProperty.Register("TokensFontWeight", typeof(FontWeight), typeof(BreadCrumbBlock),
                new FrameworkPropertyMetadata(FontWeights.Normal, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty TokensFontStyleProperty =
            DependencyProperty.Register("TokensFontStyle", typeof(FontStyle), typeof(BreadCrumbBlock), new FrameworkPropertyMetadata(FontStyles.Normal, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty TokensFontStretchProperty =
           DependencyProperty.Register("TokensFontStretch", typeof(FontStretch), typeof(BreadCrumbBlock), new FrameworkPropertyMetadata(FontStretches.Normal, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Tokens are compared to this value during collapsing, so a token whose text equals the
        /// ellipsis is removed along with earlier ellipses.
        /// </summary>
        public static readonly DependencyProperty EllipsisProperty =
            DependencyProperty.Register("Ellipsis", typeof(string), typeof(BreadCrumbBlock),
                new FrameworkPropertyMetadata("...", FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Must be exactly one character: MeasureOverride passes it to Convert.ToChar(string),
        /// which throws for null or any other length.
        /// </summary>
        public static readonly DependencyProperty SeparatorProperty =
        DependencyProperty.Register("Separator", typeof(string), typeof(BreadCrumbBlock),
            new FrameworkPropertyMetadata(">", FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SeparatorBaseLineProperty =
            DependencyProperty.Register("SeparatorBaseLine", typeof(BaselineAlignment), typeof(BreadCrumbBlock), new FrameworkPropertyMetadata(BaselineAlignment.Baseline, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SeparatorForegroundProperty =
           DependencyProperty.Register("SeparatorForeground",
               typeof(Brush),
               typeof(BreadCrumbBlock),
               new PropertyMetadata(Brushes.Gray));

        public static readonly DependencyProperty SeparatorFontFamilyProperty =
            DependencyProperty.Register("SeparatorFontFamily", typeof(FontFamily), typeof(BreadCrumbBlock)
                , new FrameworkPropertyMetadata(new FontFamily("SegoeUI"), FrameworkPropertyMetadataOptions.AffectsRender));


        public static readonly DependencyProperty SeparatorFontSizeProperty =
            DependencyProperty.Register("SeparatorFontSize", typeof(double), typeof(BreadCrumbBlock),
                new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SeparatorFontWeightProperty =
            DependencyProperty.Register("SeparatorFontWeight", typeof(FontWeight), typeof(BreadCrumbBlock),
                new FrameworkPropertyMetadata(FontWeights.Normal, FrameworkPropertyMetadataOptions.AffectsRender));


        public static readonly DependencyProperty SeparatorFontStyleProperty =
            DependencyProperty.Register("SeparatorFontStyle", typeof(FontStyle), typeof(BreadCrumbBlock), new FrameworkPropertyMetadata(FontStyles.Normal, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SeparatorFontStretchProperty =
           DependencyProperty.Register("SeparatorFontStretch", typeof(FontStretch), typeof(BreadCrumbBlock), new FrameworkPropertyMetadata(FontStretches.Normal, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion
        #endregion

        #region Properties

        #region TextTrimming

        /// <summary>
        /// Written in MeasureOverride and read in ArrangeOverride. It is true once no further
        /// collapsing happens: either the text had two or fewer tokens, or collapsing has reached
        /// first, ellipsis and last. In that case the TextBlock trims characters with an ellipsis.
        /// </summary>
        private bool ApplyTextTrimming { get; set; }

        #endregion

        #region Public

        #region Text

        /// <summary>
        /// Text to render
        /// </summary>
        [Bindable(true)]
        [Category("Text")]
        [Localizability(LocalizationCategory.None)]
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        #endregion

        #region TokensForeground

        public Brush TokensForeground
        {
            get => (Brush)GetValue(TokensForegroundProperty);
            set => SetValue(TokensForegroundProperty, value);
        }

        #endregion

        #region TokensFontFamily

        /// <summary>
        /// font-family of the text
        /// </summary>
        [Bindable(true)]
        [Category("Tokens")]
        [Localizability(LocalizationCategory.None)]
        public FontFamily TokensFontFamily
        {
            get => (FontFamily)GetValue(TokensFontFamilyProperty);
            set => SetValue(TokensFontFamilyProperty, value);
        }

        #endregion

        #region TokensFontSize
        /// <summary>
        /// font-size of the Tokens
        /// </summary>
        [Bindable(true)]
        [Category("Tokens")]
        [Localizability(LocalizationCategory.None)]
        public double TokensFontSize
        {
            get => (double)GetValue(TokensFontSizeProperty);
            set => SetValue(TokensFontSizeProperty, value);
        }

        #endregion

        #region TokensFontWeight

        /// <summary>
        /// font-weight of the Tokens
        /// </summary>
        [Bindable(true)]
        [Category("Tokens")]
        [Localizability(LocalizationCategory.None)]
        public FontWeight TokensFontWeight
        {
            get => (FontWeight)GetValue(TokensFontWeightProperty);
            set => SetValue(TokensFontWeightProperty, value);
        }

        #endregion

        #region TokensFontStyle
        /// <summary>
        /// font-style of the Tokens
        /// </summary>
        [Bindable(true)]
        [Category("Tokens")]
        [Localizability(LocalizationCategory.None)]
        public FontStyle TokensFontStyle
        {
            get => (FontStyle)GetValue(TokensFontStyleProperty);
            set => SetValue(TokensFontStyleProperty, value);
        }

        #endregion

        #region TokensFontStretch

        /// <summary>
        /// font-Stretch of the Tokens
        /// </summary>
        [Bindable(true)]
        [Category("Tokens")]
        [Localizability(LocalizationCategory.None)]
        public FontStretch TokensFontStretch
        {
            get => (FontStretch)GetValue(TokensFontStretchProperty);
            set => SetValue(TokensFontStretchProperty, value);
        }

        #endregion

        #region Ellipsis

        /// <summary>
        /// Ellipsis to render
        /// </summary>
        [Bindable(true)]
        [Category("Ellipsis")]
        [Localizability(LocalizationCategory.None)]
        public string Ellipsis
        {
            get => (string)GetValue(EllipsisProperty);
            set => SetValue(EllipsisProperty, value);
        }

        #endregion

        #region Separator

        /// <summary>
        /// Separator inbetween tokens
        /// </summary>
        [Bindable(true)]
        [Category("Separator")]
        [Localizability(LocalizationCategory.None)]
        public string Separator
        {
            get => (string)GetValue(SeparatorProperty);
            set => SetValue(SeparatorProperty, value);
        }

        #endregion

        #region SeparatorBaseLine

        /// <summary>
        /// position of the Separator in respect to the tokens
        /// </summary>
        [Bindable(true)]
        [Category("Separator")]
        [Localizability(LocalizationCategory.None)]
        public BaselineAlignment SeparatorBaseLine
        {
            get => (BaselineAlignment)GetValue(SeparatorBaseLineProperty);
            set => SetValue(SeparatorBaseLineProperty, value);
        }

        #endregion

        #region SeperatorForeground

        public Brush SeparatorForeground
        {
            get => (Brush)GetValue(SeparatorForegroundProperty);
            set => SetValue(SeparatorForegroundProperty, value);
        }

        #endregion

        #region SeperatorFontFamily

        /// <summary>
        /// font-family of the Separator
        /// </summary>
        [Bindable(true)]
        [Category("Separator")]
        [Localizability(LocalizationCategory.None)]
        public FontFamily SeparatorFontFamily
        {
            get => (FontFamily)GetValue(SeparatorFontFamilyProperty);
            set => SetValue(SeparatorFontFamilyProperty, value);
        }

        #endregion

        #region SeperatorFontSize
        /// <summary>
        /// font-size of the Separator
        /// </summary>
        [Bindable(true)]
        [Category("Separator")]
        [Localizability(LocalizationCategory.None)]
        public double SeparatorFontSize
        {
            get => (double)GetValue(SeparatorFontSizeProperty);
            set => SetValue(SeparatorFontSizeProperty, value);
        }

        #endregion

        #region SeperatorFontWeight

        /// <summary>
        /// font-weight of the Separator
        /// </summary>
        [Bindable(true)]
        [Category("Separator")]
        [Localizability(LocalizationCategory.None)]
        public FontWeight SeparatorFontWeight
        {
            get => (FontWeight)GetValue(SeparatorFontWeightProperty);
            set => SetValue(SeparatorFontWeightProperty, value);
        }

        #endregion

        #region SeperatorFontStyle
        /// <summary>
        /// font-style of the Separator
        /// </summary>
        [Bindable(true)]
        [Category("Separator")]
        [Localizability(LocalizationCategory.None)]
        public FontStyle SeparatorFontStyle
        {
            get => (FontStyle)GetValue(SeparatorFontStyleProperty);
            set => SetValue(SeparatorFontStyleProperty, value);
        }

        #endregion

        #region SeperatorFontStretch

        /// <summary>
        /// font-Stretch of the Separator
        /// </summary>
        [Bindable(true)]
        [Category("Separator")]
        [Localizability(LocalizationCategory.None)]
        public FontStretch SeparatorFontStretch
        {
            get => (FontStretch)GetValue(SeparatorFontStretchProperty);
            set => SetValue(SeparatorFontStretchProperty, value);
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// Tokens from the last measure pass, possibly with the Ellipsis in the middle; when Text
        /// is null the previous list is kept.
        /// </summary>
        private IList<String> InlineTokens { get; set; } = new List<string>();

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Points the default style key at this type, so a style keyed to BreadCrumbBlock is
        /// applied by default.
        /// </summary>
        static BreadCrumbBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadCrumbBlock), new FrameworkPropertyMetadata(typeof(BreadCrumbBlock)));
        }

        #endregion

        #region Methods

        /// <summary>
        /// A template without PART_Textblock leaves the field null. Otherwise trimming and wrapping
        /// start off, and ArrangeOverride resets them and may enable trimming on each pass.
        /// </summary>
        public override void OnApplyTemplate()
        {
            _breadCrumbTextBlock = GetTemplateChild(TextblockName) as TextBlock;

            if (_breadCrumbTextBlock == null) return;

            _breadCrumbTextBlock.TextTrimming = TextTrimming.None;
            _breadCrumbTextBlock.TextWrapping = TextWrapping.NoWrap;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var desiredSize = constraint;

            if (Text != null)
            {
                // Splits on the separator's single character without trimming, so "A > B" gives "A
                // " and " B"; the spaces are trimmed later when measuring and drawing. Empty text
                // gives one empty token.
                InlineTokens = Text.Split(Convert.ToChar(Separator)).ToList();
            }

            // Two or fewer tokens are never collapsed into an ellipsis; character trimming handles
            // their overflow instead.
            ApplyTextTrimming = InlineTokens.Count <= 2;

            // Without collapsing, the constraint is returned as the desired size, except for an
            // unbounded side, which is replaced below.
            if (!ApplyTextTrimming)
            {
                // The trail width is compared with the available width, while the height is taken
                // from the constraint as is.
                desiredSize = new Size(BreadcrumbDesiredWidth(InlineTokens, Separator), constraint.Height);
                // Each pass drops any earlier Ellipsis and writes a new one at index floor(count /
                // 2). For A,B,C,D,E this gives A,B,...,D,E, then A,B,...,E, then A,...,E. At that
                // point the count minus the ellipsis is 2, so trimming switches on and the loop
                // stops even if the trail is still too wide. An infinite constraint width never
                // enters the loop.
                while (!ApplyTextTrimming && desiredSize.Width > constraint.Width)
                {
                    var inlineTokens = InlineTokens;
                    InlineTokens = inlineTokens.Where(token => !Equals(token, Ellipsis)).ToList();

                    var middleIndex = (int)Math.Floor(InlineTokens.Count / 2.0);

                    InlineTokens[middleIndex] = Ellipsis;
                    ApplyTextTrimming = InlineTokens.Count - 1 <= 2;
                    desiredSize.Width = BreadcrumbDesiredWidth(InlineTokens, Separator);
                }

            }

            // Only reached when collapsing was skipped (two or fewer tokens) under an unbounded
            // width. The natural trail width replaces infinity, since WPF rejects an infinite
            // desired size.
            if (double.IsInfinity(desiredSize.Width))
            {
                desiredSize.Width = BreadcrumbDesiredWidth(InlineTokens, Separator);
            }
            if (double.IsInfinity(desiredSize.Height))
            {
                // For an unbounded height, the base Control measure of the template root supplies
                // the height.
                desiredSize.Height = base.MeasureOverride(constraint).Height;
            }

            return desiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Runs are rebuilt from scratch on every arrange, from the tokens and the trimming
            // flag left by the last measure.
            _breadCrumbTextBlock.Inlines.Clear();
            _breadCrumbTextBlock.TextTrimming = TextTrimming.None;
            _breadCrumbTextBlock.TextWrapping = TextWrapping.NoWrap;

            // With a blank Separator or Text, the TextBlock stays empty because its inlines were
            // already cleared above.
            if (String.IsNullOrWhiteSpace(Separator) || String.IsNullOrWhiteSpace(Text) || InlineTokens == null || InlineTokens.Count <= 0)
            {
                return base.ArrangeOverride(arrangeBounds);
            }

            if (ApplyTextTrimming)
            {
                _breadCrumbTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                _breadCrumbTextBlock.TextWrapping = TextWrapping.NoWrap;
            }

            // For tokens A and B the inlines are A, a size-6 space, the trimmed separator, a
            // size-6 space, then B; no separator follows the last token. Token runs take the token
            // brush, family, size and weight, and every run takes the control's Background.
            for (var i = 0; i < InlineTokens.Count; i++)
            {
                _breadCrumbTextBlock.Inlines.Add(new Run
                {
                    Text = InlineTokens[i].Trim(),
                    Foreground = TokensForeground,
                    FontFamily = TokensFontFamily,
                    FontSize = TokensFontSize,
                    FontWeight = TokensFontWeight,
                    Background = Background
                });
                if (i < InlineTokens.Count - 1)
                {
                    _breadCrumbTextBlock.Inlines.Add(new Run
                    {
                        Text = Space,
                        Background = Background,
                        FontSize = 6
                    });
                    _breadCrumbTextBlock.Inlines.Add(new Run
                    {
                        Text = Separator.Trim(),
                        FontFamily = SeparatorFontFamily,
                        FontSize = SeparatorFontSize,
                        FontWeight = SeparatorFontWeight,
                        BaselineAlignment = SeparatorBaseLine,
                        Foreground = SeparatorForeground,
                        Background = Background
                    });
                    _breadCrumbTextBlock.Inlines.Add(new Run
                    {
                        Text = Space,
                        Background = Background,
                        FontSize = 6
                    });
                }
            }

            return base.ArrangeOverride(arrangeBounds);
        }


        /// <summary>
        /// Follows the run layout that ArrangeOverride builds: each trimmed token's width, plus per
        /// gap the width of the letter a at size 6 for each narrow space run and the separator's
        /// width. Example: token widths 40, 30 and 50, blank 3 and separator 6 give
        /// 40+3+6+3+30+3+6+3+50 = 144. A separator that trims to nothing adds neither its width nor
        /// its leading blank, leaving one blank per gap.
        /// </summary>
        private double BreadcrumbDesiredWidth(IList<string> tokens, string separator)
        {
            double desiredWidth = 0;
            var blankFieldSize = MeasureText("a", TokensFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal, 6);
            var separatorSize = separator.Trim().Length > 0 ? MeasureText(separator.Trim(), SeparatorFontFamily, SeparatorFontStyle, SeparatorFontWeight, SeparatorFontStretch, SeparatorFontSize) : new Size(0, 0);

            for (int i = 0; i < tokens.Count; i++)
            {
                var measure = MeasureText(tokens[i].Trim(), TokensFontFamily, TokensFontStyle, TokensFontWeight, TokensFontStretch, TokensFontSize);

                desiredWidth += measure.Width;

                if (i < tokens.Count - 1)
                {
                    if (separatorSize.Width > 0)
                    {
                        desiredWidth += blankFieldSize.Width;
                        desiredWidth += separatorSize.Width;
                    }
                    desiredWidth += blankFieldSize.Width;
                }
            }

            return desiredWidth;
        }

        /// <summary>
        /// Sums each character's advance width, a design-unit fraction of the em, times fontSize,
        /// with no kerning; height is the largest advance height. Typefaces without a glyph
        /// typeface, such as composite fonts, and text with a character the font lacks go
        /// through FormattedText instead.
        /// </summary>
        private static Size MeasureText(String text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
        {
            var typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
            // The glyph path is used only when a glyph typeface exists and maps every character of
            // the text; anything else is measured by FormattedText.
            if (!typeface.TryGetGlyphTypeface(out var glyphTypeface) || text.Any(c => !glyphTypeface.CharacterToGlyphMap.ContainsKey(c)))
            {
                var formattedText = new FormattedText(
                    text,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(fontFamily, fontStyle, fontWeight, fontStretch),
                    fontSize,
                    Brushes.Black);
                try
                {
                    return new Size(formattedText.Width, formattedText.Height);
                }
                catch (Exception)
                {
                    return new Size(!double.IsNaN(formattedText.Width) ? formattedText.Width : 0, !double.IsNaN(formattedText.Height) ? formattedText.Height : 0);
                }
            }
            // Empty text skips the loop and measures 0 by 0.
            double totalWidth = 0;
            double maxHeight = 0;

            for (int i = 0; i < text.Length; i++)
            {
                // Every UTF-16 code unit of the text is in the font's character map here; other
                // text was measured through FormattedText above.
                ushort glyphIndex = glyphTypeface.CharacterToGlyphMap[text[i]];

                // Advance values are fractions of the em, so an advance of 0.5 at size 14 adds 7
                // units.
                double width = glyphTypeface.AdvanceWidths[glyphIndex] * fontSize;
                double height = glyphTypeface.AdvanceHeights[glyphIndex] * fontSize;

                if (height > maxHeight)
                {
                    maxHeight = height;
                }

                totalWidth += width;
            }

            return new Size(totalWidth, maxHeight);
        }

        #endregion
    }
}

namespace Evrania.Services.Outlook.UI.Modules.Core.Search
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Evrania.Services.Outlook.UI.Controls;

    /// <summary>
    /// The template must supply both buttons. If either is missing, no event handlers are attached
    /// and the control acts as a plain text box.
    /// </summary>
    [TemplatePart(Name = SearchButtonPartName, Type = typeof(ImageButton))]
    [TemplatePart(Name = ResetButtonPartName, Type = typeof(ImageButton))]
    public class FilterControl : ExtendedTextBox
    {
        public static readonly DependencyProperty ExecuteFilterCommandProperty;

        public static readonly DependencyProperty ResetFilterCommandProperty;

        public static readonly DependencyProperty FilterProperty;

        /// <summary>The search button part name.</summary>
        internal const string SearchButtonPartName = "PART_SearchButton";

        /// <summary>The reset button part name.</summary>
        internal const string ResetButtonPartName = "PART_ResetButton";

        /// <summary>
        /// Set while Text is being synced from Filter, so a programmatic update doesn't trigger
        /// filter commands.
        /// </summary>
        private bool _dontRaiseFilterCommand;

        /// <summary>
        /// Recorded on every key press but never read here.
        /// </summary>
        private Key _lastKeyPressed;

        static FilterControl()
        {
            ExecuteFilterCommandProperty = DependencyProperty.Register("ExecuteFilterCommand", typeof(ICommand), typeof(FilterControl), new FrameworkPropertyMetadata(null));

            ResetFilterCommandProperty = DependencyProperty.Register("ResetFilterCommand", typeof(ICommand), typeof(FilterControl), new FrameworkPropertyMetadata(null));

            // Only Filter pushes into Text. Typing never writes back to Filter.
            FilterProperty = DependencyProperty.Register("Filter", typeof(string), typeof(FilterControl), new FrameworkPropertyMetadata(null, OnFilterChangedCallback));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterControl), new FrameworkPropertyMetadata(typeof(FilterControl)));
        }

        private ImageButton SearchButtonPart { get; set; }

        private ImageButton ResetButtonPart { get; set; }

        /// <summary>
        /// Gets or sets the command that is executed to apply the filter.
        /// </summary>
        /// <value>The command that is executed to apply the filter.</value>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand ExecuteFilterCommand
        {
            get => (ICommand)GetValue(ExecuteFilterCommandProperty);
            set => SetValue(ExecuteFilterCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the command that is executed to reset the filter.
        /// </summary>
        /// <value>The command that is executed to reset the filter.</value>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand ResetFilterCommand
        {
            get => (ICommand)GetValue(ResetFilterCommandProperty);
            set => SetValue(ResetFilterCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the filter text.
        /// </summary>
        /// <value>The filter text.</value>
        [Bindable(true)]
        [Category("Data")]
        [Localizability(LocalizationCategory.Label)]
        public string Filter
        {
            get => (string)GetValue(FilterProperty);
            set => SetValue(FilterProperty, value);
        }

        private static void OnFilterChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var targetFilterControl = o as FilterControl;

            targetFilterControl?.OnFilterChangedCallback(args.OldValue, args.NewValue);
        }

        /// <summary>
        /// Called if new value is set.
        /// </summary>
        /// <param name="oldValue">
        /// The old value.
        /// </param>
        /// <param name="newValue">
        /// The new value.
        /// </param>
        private void OnFilterChangedCallback(object oldValue, object newValue)
        {
            var filter = newValue?.ToString();

            // The guard skips redundant writes. A null Filter sets Text to null, which the TextBox
            // keeps as empty.
            if (filter != Text)
            {
                _dontRaiseFilterCommand = true;
                Text = filter;
                _dontRaiseFilterCommand = false;
            }
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            TextChanged -= OnTextChanged;
            PreviewKeyDown -= OnPreviewKeyDown;

            if (SearchButtonPart != null)
            {
                SearchButtonPart.Click -= SearchButtonPart_Click;
            }

            if (ResetButtonPart != null)
            {
                ResetButtonPart.Click -= ResetButtonPart_Click;
            }

            SearchButtonPart = GetTemplateChild(SearchButtonPartName) as ImageButton;
            ResetButtonPart = GetTemplateChild(ResetButtonPartName) as ImageButton;

            if (SearchButtonPart == null || ResetButtonPart == null)
            {
                return;
            }

            // Undo is turned off, so Ctrl+Z cannot bring back a reset filter.
            UndoLimit = 0;

            // These subscriptions happen on every successful template application. Handlers from
            // an earlier application are detached above, so each handler is attached only once.
            TextChanged += OnTextChanged;
            PreviewKeyDown += OnPreviewKeyDown;
            SearchButtonPart.Click += SearchButtonPart_Click;
            ResetButtonPart.Click += ResetButtonPart_Click;

            UpdateState();
        }

        /// <summary>
        /// Updates the state of the control.
        /// </summary>
        public void UpdateState()
        {
            // Try to apply the template if we are unable to locate the parts
            if (SearchButtonPart == null || ResetButtonPart == null)
            {
                // Retries template application when the parts are missing. If they are still
                // missing, the show and hide calls below do nothing.
                OnApplyTemplate();
            }

            ShowResetButton();
            SetQueryText();

            // Search and reset buttons swap places: reset shows while text exists, and search
            // shows when the text is empty.
            if (Text?.Length == 0)
            {
                HideResetButton();
            }
        }

        /// <summary>
        /// Sets the query text.
        /// </summary>
        private void SetQueryText()
        {
            CaretIndex = Text.Length;
        }

        /// <summary>
        /// Called when [global text changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TextChangedEventArgs" /> instance containing the event data.</param>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only text counts as empty and resets the filter. Return and the search
            // button instead test IsNullOrEmpty, so they execute the filter with whitespace.
            if (string.IsNullOrWhiteSpace(Text))
            {
                HideResetButton();
                
                if (!_dontRaiseFilterCommand)
                {
                    // ResetFilter sets Text to null, which raises TextChanged again. That nested
                    // pass finds the text empty and resets once more.
                    ResetFilter();
                }

                return;
            }

            ShowResetButton();

            if (!_dontRaiseFilterCommand)
            {
                ExecuteFilter();
            }
        }

        /// <summary>
        /// Called when a [PreviewKeyDown] signal occurs.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                ShowResetButton();
                SetQueryText();

                if (Text?.Length == 0)
                {
                    HideResetButton();
                    SearchButtonPart.Focus();
                }
            }
            else if (e.Key == Key.Return)
            {
                // Return is left unhandled, so it keeps routing to parents after the filter runs.
                e.Handled = false;

                if (!string.IsNullOrEmpty(Text))
                {
                    ExecuteFilter();
                }
                else
                {
                    ResetFilter();
                }
            }

            _lastKeyPressed = e.Key;
        }

        /// <summary>
        /// Executes the query.
        /// </summary>
        private void ExecuteFilter()
        {
            if (ExecuteFilterCommand?.CanExecute(Text) ?? false)
            {
                ExecuteFilterCommand?.Execute(Text);
            }
        }

        /// <summary>
        /// Resets the query.
        /// </summary>
        private void ResetFilter()
        {
            // Clearing Text raises TextChanged. When the text was non-empty, that nested pass
            // calls ResetFilter again before this command runs.
            Text = null;

            if (ResetFilterCommand?.CanExecute(null) ?? false)
            {
                ResetFilterCommand?.Execute(null);
            }
        }

        /// <summary>
        /// Handles the Click event of the ResetButtonPart control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ResetButtonPart_Click(object sender, EventArgs e)
        {
            // Clearing the text relies on TextChanged to run the reset command, which fires only
            // if the text wasn't already empty.
            Text = string.Empty;
            HideResetButton();
            Focus();
        }

        /// <summary>
        /// Handles the Click event of the SearchButtonPart control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SearchButtonPart_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Text))
            {
                ResetFilter();
                return;
            }

            ExecuteFilter();
        }

        /// <summary>
        /// Shows the reset button.
        /// </summary>
        private void ShowResetButton()
        {
            if (ResetButtonPart == null || SearchButtonPart == null)
            {
                return;
            }

            ResetButtonPart.Visibility = Visibility.Visible;
            SearchButtonPart.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hides the reset button.
        /// </summary>
        private void HideResetButton()
        {
            if (ResetButtonPart == null || SearchButtonPart == null)
            {
                return;
            }

            ResetButtonPart.Visibility = Visibility.Collapsed;
            SearchButtonPart.Visibility = Visibility.Visible;
        }
    }
}

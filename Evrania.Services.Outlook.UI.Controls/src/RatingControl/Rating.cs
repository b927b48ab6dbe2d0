using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Controls.RatingControl
{
    /// <summary>
    /// A row of stars the user rates with: clicking the n-th star sets Value to n. A new Value raises
    /// RatingChanged and runs Command with the same <see cref="RatingChangedEventArgs"/>.
    /// </summary>
    [TemplatePart(Name = StarsPanelPartName, Type = typeof(Panel))]
    public class Rating : Control
    {
        internal const string StarsPanelPartName = "PART_StarsPanel";

        public static readonly DependencyProperty ValueProperty;

        public static readonly DependencyProperty MaximumProperty;

        public static readonly DependencyProperty CommandProperty;

        private Panel _starsPanel;

        static Rating()
        {
            ValueProperty = DependencyProperty.Register(nameof(Value), typeof(int), typeof(Rating),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
            MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(int), typeof(Rating),
                new FrameworkPropertyMetadata(5, OnMaximumChanged));
            CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(Rating),
                new FrameworkPropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(Rating), new FrameworkPropertyMetadata(typeof(Rating)));
        }

        /// <summary>
        /// Raised when Value changes.
        /// </summary>
        public event EventHandler<RatingChangedEventArgs> RatingChanged;

        /// <summary>
        /// Gets or sets the rating: the number of stars set, 0 for none.
        /// </summary>
        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Gets or sets the number of stars; 5 by default.
        /// </summary>
        public int Maximum
        {
            get => (int)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>
        /// Gets or sets the command run with the <see cref="RatingChangedEventArgs"/> of each new rating.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _starsPanel = GetTemplateChild(StarsPanelPartName) as Panel;
            CreateStars();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rating = (Rating)d;
            rating.UpdateStars();

            var args = new RatingChangedEventArgs((int)e.NewValue);
            rating.RatingChanged?.Invoke(rating, args);
            if (rating.Command?.CanExecute(args) == true)
            {
                rating.Command.Execute(args);
            }
        }

        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Rating)d).CreateStars();
        }

        private void CreateStars()
        {
            if (_starsPanel == null)
            {
                return;
            }

            _starsPanel.Children.Clear();
            for (int star = 1; star <= Maximum; star++)
            {
                var starButton = new ToggleButton { Content = "\u2605", Tag = star, Focusable = false };
                starButton.Click += (sender, args) =>
                {
                    Value = (int)((ToggleButton)sender).Tag;
                    // The click toggled the star itself; clicking the current rating changes no Value, so the
                    // stars are set back here.
                    UpdateStars();
                };
                _starsPanel.Children.Add(starButton);
            }

            UpdateStars();
        }

        private void UpdateStars()
        {
            if (_starsPanel == null)
            {
                return;
            }

            // The stars up to the rating are set, the rest are not.
            foreach (ToggleButton starButton in _starsPanel.Children)
            {
                starButton.IsChecked = (int)starButton.Tag <= Value;
            }
        }
    }
}

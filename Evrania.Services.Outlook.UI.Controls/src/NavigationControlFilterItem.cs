/*
 * A WPF navigation item that holds filter text, a header and an information label, each with its
 * own style property, and two commands for running and clearing a filter. Setting Filter fires a
 * change callback that shows or collapses the template's information grid and then runs
 * ExecuteFilterCommand with the new text. The grid reference is cached in OnApplyTemplate. If the
 * filter changes before that, the callback calls OnApplyTemplate itself to look the grid up. The
 * remaining properties are plain dependency properties with no callbacks.
 */
namespace Evrania.Services.Outlook.UI.Controls
{
    #region Namespace Directives

    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    #endregion Namespace Directives

    [TemplatePart(Name = InformationGridPartName, Type = typeof(ColumnDefinition))]
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(NavigationControlFilterItem))]
    public class NavigationControlFilterItem : NavigationControlItem
    {
        #region Fields

        /// <summary>
        /// Name that OnApplyTemplate passes to GetTemplateChild to find the information grid. A
        /// template with no element of this name, or one that is not a Grid, leaves
        /// InformationGridPart null.
        /// </summary>
        internal const string InformationGridPartName = "PART_InformationGrid";

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Filter is the only property here with a change callback. Because the default is null,
        /// the first assignment of any other value, including an empty string, fires
        /// OnFilterPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty FilterProperty = DependencyProperty.Register(
            nameof(Filter), typeof(string),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(defaultValue: null, OnFilterPropertyChanged));

        public static readonly DependencyProperty FilterStyleProperty = DependencyProperty.Register(
            nameof(FilterStyle), typeof(Style),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            nameof(Watermark), typeof(string),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(null, null));

        /// <summary>
        /// Header, Information and their styles have no change callback, so changing them runs no
        /// code in this class.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header), typeof(string),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty HeaderStyleProperty = DependencyProperty.Register(
            nameof(HeaderStyle), typeof(Style),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty InformationProperty = DependencyProperty.Register(
            nameof(Information), typeof(string),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty InformationStyleProperty = DependencyProperty.Register(
            nameof(InformationStyle), typeof(Style),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty ExecuteFilterCommandProperty = DependencyProperty.Register(
            nameof(ExecuteFilterCommand), typeof(ICommand),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty ClearFilterCommandProperty = DependencyProperty.Register(
            nameof(ClearFilterCommand), typeof(ICommand),
            typeof(NavigationControlFilterItem), new FrameworkPropertyMetadata(null, null));

        #endregion

        #region Constructors

        static NavigationControlFilterItem()
        {
            // Points the default style key at this type, so WPF looks up this class's own default
            // style rather than reusing the base class's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationControlFilterItem),
                new FrameworkPropertyMetadata(typeof(NavigationControlFilterItem)));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Runs the base template logic first, then caches the grid. The "as" cast yields null
        /// instead of throwing when the part is absent or of another type.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            InformationGridPart = GetTemplateChild(InformationGridPartName) as Grid;
        }

        /// <summary>
        /// Null until a template containing the part has been applied, which is why OnFilterChanged
        /// checks it before every use.
        /// </summary>
        private Grid InformationGridPart { get; set; }

        #endregion

        #region Filter

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string Filter
        {
            get { return (string)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        /// <summary>
        /// Static callback required by the property metadata. It forwards to the virtual instance
        /// method so subclasses can change how a filter change is handled.
        /// </summary>
        private static void OnFilterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (NavigationControlFilterItem)d;
            instance.OnFilterChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// For example, setting Filter to "abc" makes the grid Visible and calls Execute("abc").
        /// Setting it back to "" collapses the grid and calls Execute(""). Emptiness is tested on
        /// the ToString of the new value, which arrives as object.
        /// </summary>
        protected virtual void OnFilterChanged(object oldFilterText, object newFilterText)
        {
            if (InformationGridPart == null)
            {
                // Handles a filter set before the template was applied. This re-runs
                // base.OnApplyTemplate and retries the lookup; if the part still cannot be found,
                // the visibility step below is skipped.
                OnApplyTemplate();
            }

            if (InformationGridPart != null)
            {
                InformationGridPart.Visibility = newFilterText != null && !string.IsNullOrEmpty(newFilterText.ToString()) 
                    ? Visibility.Visible 
                    : Visibility.Collapsed;
            }

            // Runs whether or not the grid was found, and also for null or empty text. CanExecute
            // is not consulted, and the null-conditional skips the call when no command is bound.
            ExecuteFilterCommand?.Execute(newFilterText);
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Style FilterStyle
        {
            get { return (Style)GetValue(FilterStyleProperty); }
            set { SetValue(FilterStyleProperty, value); }
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        #endregion

        #region Header

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Style HeaderStyle
        {
            get { return (Style)GetValue(HeaderStyleProperty); }
            set { SetValue(HeaderStyleProperty, value); }
        }

        #endregion

        #region Information

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string Information
        {
            get { return (string)GetValue(InformationProperty); }
            set { SetValue(InformationProperty, value); }
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Style InformationStyle
        {
            get { return (Style)GetValue(InformationStyleProperty); }
            set { SetValue(InformationStyleProperty, value); }
        }

        #endregion

        /// <summary>
        /// Invoked from OnFilterChanged with the new filter value each time Filter changes.
        /// </summary>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public ICommand ExecuteFilterCommand
        {
            get { return (ICommand)GetValue(ExecuteFilterCommandProperty); }
            set { SetValue(ExecuteFilterCommandProperty, value); }
        }

        /// <summary>
        /// Exposed for binding alongside ExecuteFilterCommand. The filter-change path in this class
        /// invokes only ExecuteFilterCommand, not this command.
        /// </summary>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public ICommand ClearFilterCommand
        {
            get { return (ICommand)GetValue(ClearFilterCommandProperty); }
            set { SetValue(ClearFilterCommandProperty, value); }
        }
    }
}

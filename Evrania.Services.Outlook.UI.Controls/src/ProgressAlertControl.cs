/*
 * Shows a progress notification inside a taskbar balloon. Callers set the text, Type, State, Value
 * and cancellation dependency properties, and OnApplyTemplate finds the named template parts,
 * wires their handlers and then applies the current icon and layout. Property-changed callbacks
 * touch parts only once those exist; before the template is applied they return early, and
 * OnApplyTemplate applies Type and State itself. Clicking the main grid runs Response and closes,
 * the close button raises Dismissed and closes, and the cancel button raises CancelProgress.
 * Closing goes through the parent TaskbarIcon, whose balloon-closing event is taken over to play a
 * fade-out, after which the parent Popup closes and Closed is raised.
 */
namespace Evrania.Services.Outlook.UI.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using Hardcodet.Wpf.TaskbarNotification;

    /// <summary>
    /// These attributes declare the Default and Essential states of the DefaultStates group for
    /// tooling. This class makes no VisualStateManager call; UpdateState switches the layout
    /// directly in code.
    /// </summary>
    [TemplateVisualState(Name = DefaultState, GroupName = DefaultStates)]
    [TemplateVisualState(Name = EssentialState, GroupName = DefaultStates)]

    [TemplatePart(Name = MainGridPartName, Type = typeof(Grid))]
    [TemplatePart(Name = ApplicationNameTextBlockPartName, Type = typeof(TextBlock))]
    [TemplatePart(Name = TimestampTextBlockPartName, Type = typeof(TextBlock))]
    [TemplatePart(Name = TitleTextBlockPartName, Type = typeof(TextBlock))]
    [TemplatePart(Name = SubjectTextBlockPartName, Type = typeof(TextBlock))]
    [TemplatePart(Name = ValueGridPartName, Type = typeof(Grid))]
    [TemplatePart(Name = CloseImageButtonPartName, Type = typeof(ImageButton))]
    [TemplatePart(Name = ExportPathPartName, Type = typeof(Path))]
    [TemplatePart(Name = LargeFileSendPathPartName, Type = typeof(Path))]
    [TemplatePart(Name = SavePathPartName, Type = typeof(Path))]
    [TemplatePart(Name = DownloadPathPartName, Type = typeof(Path))]
    [TemplatePart(Name = PrintPathPartName, Type = typeof(Path))]
    public class ProgressAlertControl : UserControl
    {
        /// <summary>
        /// These names must match the x:Name values in the control template, because
        /// OnApplyTemplate resolves every part through GetTemplateChild with these strings.
        /// </summary>
        internal const string MainGridPartName = "PART_MainGrid";
        internal const string ApplicationNameTextBlockPartName = "PART_ApplicationNameTextBlock";
        internal const string TimestampTextBlockPartName = "PART_TimestampTextBlock";
        internal const string TitleTextBlockPartName = "PART_TitleTextBlock";
        internal const string SubjectTextBlockPartName = "PART_SubjectTextBlock";
        internal const string ValueGridPartName = "PART_ValueGrid";
        internal const string CloseImageButtonPartName = "PART_CloseImageButton";
        /// <summary>
        /// The cancel button part is looked up under this name in OnApplyTemplate, just like the
        /// parts declared in the attributes above.
        /// </summary>
        internal const string CancelProgressImageButtonPartName = "PART_CancelProgressImageButton";
        internal const string ExportPathPartName = "PART_ExportPath";
        internal const string LargeFileSendPathPartName = "PART_LargeFileSendPath";
        internal const string SavePathPartName = "PART_SavePath";
        internal const string DownloadPathPartName = "PART_DownloadPath";
        internal const string PrintPathPartName = "PART_PrintPath";
        /// <summary>
        /// In this class the group and state names are read only by the TemplateVisualState
        /// attributes.
        /// </summary>
        internal const string DefaultStates = "DefaultStates";
        internal const string DefaultState = "Default";
        internal const string EssentialState = "Essential";
        /// <summary>
        /// This is set when the balloon starts closing. From then on the MouseEnter handler stops
        /// resetting the balloon close timer, so hovering cannot postpone a fade-out that is
        /// already running.
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// These fields are assigned in the static constructor rather than inline.
        /// IsCancellingProperty and IsCancelledProperty are declared further down but are
        /// registered in the same constructor.
        /// </summary>
        public static readonly DependencyProperty ResponseProperty;
        public static readonly DependencyProperty ApplicationNameProperty;
        public static readonly DependencyProperty TimestampProperty;
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty SubjectProperty;
        public static readonly DependencyProperty MessageProperty;
        public static readonly DependencyProperty StateProperty;
        public static readonly DependencyProperty TypeProperty;
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty PrimaryTextBrushProperty;
        public static readonly DependencyProperty SecondaryTextBrushProperty;
        public static readonly DependencyProperty ActiveBrushProperty;
        public static readonly DependencyProperty InactiveBrushProperty;
        public static readonly DependencyProperty BarBackgroundBrushProperty;
        public static readonly DependencyProperty BarForegroundBrushProperty;
        public static readonly DependencyProperty IconBackgroundBrushProperty;
        public static readonly DependencyProperty ExportIconPathDataProperty;
        public static readonly DependencyProperty LargeFileSendIconPathDataProperty;
        public static readonly DependencyProperty SaveIconPathDataProperty;
        public static readonly DependencyProperty DownloadIconPathDataProperty;
        public static readonly DependencyProperty CloseIconPathDataProperty;
        public static readonly DependencyProperty PrintIconPathDataProperty;
        public static readonly DependencyProperty CancelIconPathDataProperty;

        /// <summary>
        /// Raised only when the fade-out storyboard completes, after the parent Popup has been
        /// closed.
        /// </summary>
        public event EventHandler<EventArgs> Closed;

        /// <summary>
        /// Raised only by the close button, before the balloon is asked to close.
        /// </summary>
        public event EventHandler<EventArgs> Dismissed;

        /// <summary>
        /// Raised by the cancel button. The click handler only raises this event; it sets neither
        /// IsCancelling nor IsCancelled, so the listener must set them to update the button.
        /// </summary>
        public event EventHandler<EventArgs> CancelProgress;

        /// <summary>
        /// While true, OnIsCancellingChanged disables the cancel button, so further cancel clicks
        /// cannot raise CancelProgress.
        /// </summary>
        public bool IsCancelling
        {
            get { return (bool)GetValue(IsCancellingProperty); }
            set { SetValue(IsCancellingProperty, value); }
        }

        /// <summary>
        /// When true, OnIsCancelledChanged collapses the cancel button for every Type.
        /// </summary>
        public bool IsCancelled
        {
            get { return (bool)GetValue(IsCancelledProperty); }
            set { SetValue(IsCancelledProperty, value); }
        }

        /// <summary>
        /// Registers every dependency property. Response, State, Type, Value, IsCancelling and
        /// IsCancelled have change callbacks. The brush, text and icon-data properties have none,
        /// so changing them affects only what the template reads from them.
        /// </summary>
        static ProgressAlertControl()
        {
            ResponseProperty = DependencyProperty.Register("Response", typeof(Action), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null, OnResponseChanged));
            ApplicationNameProperty = DependencyProperty.Register("ApplicationName", typeof(string),
                typeof(ProgressAlertControl), new FrameworkPropertyMetadata(null));
            TimestampProperty = DependencyProperty.Register("Timestamp", typeof(string), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            SubjectProperty = DependencyProperty.Register("Subject", typeof(string), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            // The default is Default. A change callback fires only when the value actually
            // changes, so a control left at Default never reaches OnStateChanged; that is why
            // OnApplyTemplate calls UpdateState(State) itself.
            StateProperty = DependencyProperty.Register("State", typeof(ProgressAlertControlState), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(ProgressAlertControlState.Default, OnStateChanged));
            // The default is Export, one of the two types for which the cancel button is shown.
            TypeProperty = DependencyProperty.Register("Type", typeof(ProgressAlertControlType), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(ProgressAlertControlType.Export, OnTypeChanged));
            // No default value is given, so Value starts at the double default of 0, below the 100
            // threshold that hides the cancel button.
            ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(OnValuePropertyChangedCallback));
            PrimaryTextBrushProperty = DependencyProperty.Register("PrimaryTextBrush", typeof(Brush), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            SecondaryTextBrushProperty = DependencyProperty.Register("SecondaryTextBrush", typeof(Brush), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            ActiveBrushProperty = DependencyProperty.Register("ActiveBrush", typeof(Brush), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            InactiveBrushProperty = DependencyProperty.Register("InactiveBrush", typeof(Brush), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            BarBackgroundBrushProperty = DependencyProperty.Register("BarBackgroundBrush", typeof(Brush), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            BarForegroundBrushProperty = DependencyProperty.Register("BarForegroundBrush", typeof(Brush), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            IconBackgroundBrushProperty = DependencyProperty.Register("IconBackgroundBrush", typeof(Brush), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            ExportIconPathDataProperty = DependencyProperty.Register("ExportIconPathData", typeof(string), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            LargeFileSendIconPathDataProperty = DependencyProperty.Register("LargeFileSendIconPathData", typeof(string), typeof(ProgressAlertControl),
                 new FrameworkPropertyMetadata(null));
            SaveIconPathDataProperty = DependencyProperty.Register("SaveIconPathData", typeof(string), typeof(ProgressAlertControl),
               new FrameworkPropertyMetadata(null));
            DownloadIconPathDataProperty = DependencyProperty.Register("DownloadIconPathData", typeof(string), typeof(ProgressAlertControl),
              new FrameworkPropertyMetadata(null));
            CloseIconPathDataProperty = DependencyProperty.Register("CloseIconPathData", typeof(string), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(null));
            PrintIconPathDataProperty = DependencyProperty.Register("PrintIconPathData", typeof(string), typeof(ProgressAlertControl),
             new FrameworkPropertyMetadata(null));
            CancelIconPathDataProperty = DependencyProperty.Register("CancelIconPathData", typeof(string), typeof(ProgressAlertControl),
            new FrameworkPropertyMetadata(null));
            IsCancellingProperty = DependencyProperty.Register("IsCancelling", typeof(bool), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(false, OnIsCancellingChanged));
            IsCancelledProperty = DependencyProperty.Register("IsCancelled", typeof(bool), typeof(ProgressAlertControl),
                new FrameworkPropertyMetadata(false, OnIsCancelledChanged));

            // The template is looked up from a theme style keyed on this type. Without this
            // override, the style for the base type would apply and none of the PART_ elements
            // would be found.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressAlertControl), new FrameworkPropertyMetadata(typeof(ProgressAlertControl)));
        }

        /// <summary>
        /// This and the other part properties stay null until OnApplyTemplate runs, and stay null
        /// afterwards if the template has no matching element.
        /// </summary>
        private Grid MainGridPart { get; set; }

        private TextBlock ApplicationNameTextBlockPart { get; set; }

        private TextBlock TimestampTextBlockPart { get; set; }

        private TextBlock TitleTextBlockPart { get; set; }

        private TextBlock SubjectTextBlockPart { get; set; }

        private Grid ValueGridPart { get; set; }

        private ImageButton CloseImageButtonPart { get; set; }
        private ImageButton CancelProgressImageButtonPart { get; set; }

        /// <summary>
        /// This storyboard is built in code by CreateFadeOutStoryboard, not taken from the
        /// template.
        /// </summary>
        private Storyboard FadeOutPart { get; set; }

        private Path ExportPathPart { get; set; }

        private Path LargeFileSendPathPart { get; set; }

        private Path SavePathPart { get; set; }

        private Path DownloadPathPart { get; set; }

        private Path PrintPathPart { get; set; }

        /// <summary>
        /// The static callback casts the sender and forwards to a virtual instance method, so
        /// subclasses can override the reaction. State and Type use the same pattern.
        /// </summary>
        private static void OnResponseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProgressAlertControl control = (ProgressAlertControl)d;
            control.OnResponseChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// A hand cursor marks the balloon as clickable when there is an action to run. Setting
        /// null clears the local cursor so the inherited one applies again.
        /// </summary>
        protected virtual void OnResponseChanged(object oldResponse, object newResponse)
        {
            Cursor = newResponse != null ? Cursors.Hand : null;
        }

        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Action Response
        {
            get { return (Action)GetValue(ResponseProperty); }
            set { SetValue(ResponseProperty, value); }
        }

        [Category("Text")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string ApplicationName
        {
            get { return (string)GetValue(ApplicationNameProperty); }
            set { SetValue(ApplicationNameProperty, value); }
        }

        [Category("Text")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string Timestamp
        {
            get { return (string)GetValue(TimestampProperty); }
            set { SetValue(TimestampProperty, value); }
        }

        [Category("Text")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        [Category("Text")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string Subject
        {
            get { return (string)GetValue(SubjectProperty); }
            set { SetValue(SubjectProperty, value); }
        }

        [Category("Text")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProgressAlertControl control = (ProgressAlertControl)d;
            control.OnStateChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// Only MainGridPart is checked; UpdateState then uses the other layout parts without null
        /// checks. The value is converted back through its name, for example Essential becomes
        /// "Essential" and is parsed back to Essential.
        /// </summary>
        protected virtual void OnStateChanged(object oldState, object newState)
        {
            if (MainGridPart == null)
            {
                return;
            }

            ProgressAlertControlState state = (ProgressAlertControlState)Enum.Parse(typeof(ProgressAlertControlState), newState.ToString());
            UpdateState(state);
        }

        /// <summary>
        /// Switches between the two layouts by moving parts between grid rows. Default puts title,
        /// subject and value in rows 1 to 3 under a visible application name. Essential hides the
        /// name and moves each part up one row, with the value grid spanning rows 2 and 3. Any
        /// other enum value leaves the layout as it is.
        /// </summary>
        private void UpdateState(ProgressAlertControlState state)
        {
            switch (state)
            {
                case ProgressAlertControlState.Default:
                    // ClearValue is used instead of assigning a brush, so Background falls back to
                    // its style or inherited value and undoes the transparent brush that Essential
                    // sets.
                    ClearValue(BackgroundProperty);
                    CloseImageButtonPart.Visibility = Visibility.Visible;
                    ApplicationNameTextBlockPart.Visibility = Visibility.Visible;
                    TimestampTextBlockPart.Visibility = Visibility.Collapsed;
                    Grid.SetRow(TitleTextBlockPart, 1);
                    Grid.SetRow(SubjectTextBlockPart, 2);
                    Grid.SetRow(ValueGridPart, 3);
                    Grid.SetRowSpan(ValueGridPart, 1);
                    break;

                case ProgressAlertControlState.Essential:
                    Background = new SolidColorBrush(Colors.Transparent);
                    // Hidden rather than Collapsed keeps the close button's layout space, so the
                    // other elements do not shift.
                    CloseImageButtonPart.Visibility = Visibility.Hidden;
                    ApplicationNameTextBlockPart.Visibility = Visibility.Collapsed;
                    // The timestamp appears only in Essential, taking the place of the application
                    // name.
                    TimestampTextBlockPart.Visibility = Visibility.Visible;
                    Grid.SetRow(TitleTextBlockPart, 0);
                    Grid.SetRow(SubjectTextBlockPart, 1);
                    Grid.SetRow(ValueGridPart, 2);
                    // Spanning two rows lets the value grid use the row freed when the title moved
                    // up.
                    Grid.SetRowSpan(ValueGridPart, 2);
                    break;
            }
        }

        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public ProgressAlertControlState State
        {
            get { return (ProgressAlertControlState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        private static void OnTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProgressAlertControl control = (ProgressAlertControl)d;
            control.OnTypeChanged(e.OldValue, e.NewValue);
        }

        protected virtual void OnTypeChanged(object oldType, object newType)
        {
            // Before OnApplyTemplate the path parts are null, so a Type set early is ignored here
            // and applied later by the UpdateIcons call in OnApplyTemplate.
            if (ExportPathPart == null)
            {
                return;
            }

            UpdateIcons();
        }

        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public ProgressAlertControlType Type
        {
            get { return (ProgressAlertControlType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        [Category("Data")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        [Category("Brush")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Brush PrimaryTextBrush
        {
            get { return (Brush)GetValue(PrimaryTextBrushProperty); }
            set { SetValue(PrimaryTextBrushProperty, value); }
        }

        [Category("Brush")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Brush SecondaryTextBrush
        {
            get { return (Brush)GetValue(SecondaryTextBrushProperty); }
            set { SetValue(SecondaryTextBrushProperty, value); }
        }

        [Category("Brush")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Brush ActiveBrush
        {
            get { return (Brush)GetValue(ActiveBrushProperty); }
            set { SetValue(ActiveBrushProperty, value); }
        }

        [Category("Brush")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Brush InactiveBrush
        {
            get { return (Brush)GetValue(InactiveBrushProperty); }
            set { SetValue(InactiveBrushProperty, value); }
        }

        [Category("Brush")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Brush BarBackgroundBrush
        {
            get { return (Brush)GetValue(BarBackgroundBrushProperty); }
            set { SetValue(BarBackgroundBrushProperty, value); }
        }

        [Category("Brush")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Brush BarForegroundBrush
        {
            get { return (Brush)GetValue(BarForegroundBrushProperty); }
            set { SetValue(BarForegroundBrushProperty, value); }
        }

        [Category("Brush")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Brush IconBackgroundBrush
        {
            get { return (Brush)GetValue(IconBackgroundBrushProperty); }
            set { SetValue(IconBackgroundBrushProperty, value); }
        }

        [Category("Image")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string ExportIconPathData
        {
            get { return (string)GetValue(ExportIconPathDataProperty); }
            set { SetValue(ExportIconPathDataProperty, value); }
        }

        [Category("Image")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string LargeFileSendIconPathData
        {
            get { return (string)GetValue(LargeFileSendIconPathDataProperty); }
            set { SetValue(LargeFileSendIconPathDataProperty, value); }
        }

        [Category("Image")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string SaveIconPathData
        {
            get { return (string)GetValue(SaveIconPathDataProperty); }
            set { SetValue(SaveIconPathDataProperty, value); }
        }

        [Category("Image")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string DownloadIconPathData
        {
            get { return (string)GetValue(DownloadIconPathDataProperty); }
            set { SetValue(DownloadIconPathDataProperty, value); }
        }

        [Category("Image")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string CloseIconPathData
        {
            get { return (string)GetValue(CloseIconPathDataProperty); }
            set { SetValue(CloseIconPathDataProperty, value); }
        }

        [Category("Image")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string PrintIconPathData
        {
            get { return (string)GetValue(PrintIconPathDataProperty); }
            set { SetValue(PrintIconPathDataProperty, value); }
        }

        [Category("Image")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public string CancelIconPathData
        {
            get { return (string)GetValue(CancelIconPathDataProperty); }
            set { SetValue(CancelIconPathDataProperty, value); }
        }

        /// <summary>
        /// Recomputes the cancel button's visibility on every Value change, once the part exists.
        /// For example, Value 42 with Type Print gives Visible, Value 100 gives Hidden, and Value
        /// 42 with Type Save gives Collapsed. Hidden at completion keeps the button's space;
        /// Collapsed for other types removes it.
        /// </summary>
        private static void OnValuePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ProgressAlertControl control = dependencyObject as ProgressAlertControl;
            if (control == null || control.CancelProgressImageButtonPart == null)
            {
                return;
            }
            if (control.Value >= 100)
            {
                control.CancelProgressImageButtonPart.Visibility = Visibility.Hidden;
            }
            else
            {
                control.CancelProgressImageButtonPart.Visibility = control?.Type == ProgressAlertControlType.Export || control?.Type == ProgressAlertControlType.Print ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        // Cancellation properties:
        public static readonly DependencyProperty IsCancellingProperty;

        /// <summary>
        /// Disables rather than hides the button while cancelling, so it stays visible but cannot
        /// be clicked. The change is ignored if the template has not been applied yet.
        /// </summary>
        private static void OnIsCancellingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = d as ProgressAlertControl;

            if (that != null && that.CancelProgressImageButtonPart != null)
            {
                that.CancelProgressImageButtonPart.IsEnabled = !that.IsCancelling;
            }
        }

        public static readonly DependencyProperty IsCancelledProperty;

        /// <summary>
        /// The button stays visible only for Export or Print and only while not cancelled. For
        /// example, Type Export with IsCancelled true gives Collapsed.
        /// </summary>
        private static void OnIsCancelledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var that = d as ProgressAlertControl;

            if (that != null && that.CancelProgressImageButtonPart != null)
            {
                that.CancelProgressImageButtonPart.Visibility = (that.Type == ProgressAlertControlType.Export || that.Type == ProgressAlertControlType.Print) && !that.IsCancelled ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            // The base call runs first so the template is expanded before any part is fetched.
            base.OnApplyTemplate();

            ApplicationNameTextBlockPart = GetTemplateChild(ApplicationNameTextBlockPartName) as TextBlock;
            TimestampTextBlockPart = GetTemplateChild(TimestampTextBlockPartName) as TextBlock;
            TitleTextBlockPart = GetTemplateChild(TitleTextBlockPartName) as TextBlock;
            SubjectTextBlockPart = GetTemplateChild(SubjectTextBlockPartName) as TextBlock;
            ValueGridPart = GetTemplateChild(ValueGridPartName) as Grid;

            ExportPathPart = GetTemplateChild(ExportPathPartName) as Path;
            LargeFileSendPathPart = GetTemplateChild(LargeFileSendPathPartName) as Path;
            SavePathPart = GetTemplateChild(SavePathPartName) as Path;
            DownloadPathPart = GetTemplateChild(DownloadPathPartName) as Path;
            PrintPathPart = GetTemplateChild(PrintPathPartName) as Path;

            // The main grid is fetched after the other parts. CreateFadeOutStoryboard, called
            // later, targets it.
            MainGridPart = GetTemplateChild(MainGridPartName) as Grid;
            if (MainGridPart != null)
            {
                // While the pointer is over the balloon, each mouse entry restarts the
                // TaskbarIcon's auto-close timer. It does nothing if the control is not inside a
                // TaskbarIcon.
                MainGridPart.MouseEnter += (obj, args) =>
                {
                    if (isClosing)
                    {
                        return;
                    }

                    TaskbarIcon icon = TaskbarIcon.GetParentTaskbarIcon(this);
                    if (icon != null)
                    {
                        icon.ResetBalloonCloseTimer();
                    }
                };

                // Any mouse button on the grid runs Response, if set, and then closes the balloon.
                // The balloon closes even when Response is null.
                MainGridPart.MouseDown += (obj, args) =>
                {
                    Response?.Invoke();
                    CloseBalloon();
                };
            }

            CloseImageButtonPart = GetTemplateChild(CloseImageButtonPartName) as ImageButton;
            if (CloseImageButtonPart != null)
            {
                CloseImageButtonPart.Click += (obj, args) =>
                {
                    // Dismissed is raised before CloseBalloon, so listeners run while the balloon
                    // is still open.
                    Dismissed?.Invoke(this, new EventArgs());
                    CloseBalloon();
                };
            }

            CancelProgressImageButtonPart = GetTemplateChild(CancelProgressImageButtonPartName) as ImageButton;
            if (CancelProgressImageButtonPart != null)
            {
                // Clicking only raises CancelProgress; the button's state changes come from
                // IsCancelling and IsCancelled.
                CancelProgressImageButtonPart.Click += (obj, args) =>
                {
                    CancelProgress?.Invoke(this, new EventArgs());
                };

                // cancel isn't needed for anything but export and print right now
                // hide the button in all cases but 'export' and 'print'
                CancelProgressImageButtonPart.Visibility = Type == ProgressAlertControlType.Export || Type == ProgressAlertControlType.Print ? Visibility.Visible : Visibility.Collapsed;
            }

            // When the fade finishes, the control hard-casts Parent to Popup and closes it. This
            // assumes the control is the Popup's direct child, as in a TaskbarIcon balloon, and
            // throws otherwise.
            FadeOutPart = CreateFadeOutStoryboard();
            FadeOutPart.Completed += (obj, args) =>
            {
                Popup popup = (Popup)Parent;
                popup.IsOpen = false;

                Closed?.Invoke(this, new EventArgs());
            };

            // Subscribes OnBalloonClosing to the TaskbarIcon balloon-closing routed event on this
            // control, so a close request starts the fade instead of removing the balloon at once.
            TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);

            // Both updates run last, after all parts are assigned, so they apply any Type and
            // State set before the template existed.
            UpdateIcons();
            UpdateState(State);
        }

        /// <summary>
        /// Animates the main grid's opacity from 1 at 0 ms to 0.2 at 300 ms. The spline key frames
        /// use the default spline, so the fade is linear. It stops at 0.2, and closing the popup on
        /// completion removes what is left.
        /// </summary>
        private Storyboard CreateFadeOutStoryboard()
        {
            DoubleAnimationUsingKeyFrames doubleAnimationUsingKeyFrames = new DoubleAnimationUsingKeyFrames();
            Storyboard.SetTarget(doubleAnimationUsingKeyFrames, MainGridPart);
            Storyboard.SetTargetProperty(doubleAnimationUsingKeyFrames, new PropertyPath("Opacity"));
            doubleAnimationUsingKeyFrames.KeyFrames.Add(
                new SplineDoubleKeyFrame { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)), Value = 1 });
            doubleAnimationUsingKeyFrames.KeyFrames.Add(
                new SplineDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300)),
                    Value = 0.2
                });
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(doubleAnimationUsingKeyFrames);
            return storyboard;
        }

        /// <summary>
        /// Asks the parent TaskbarIcon to close the balloon, which raises the balloon-closing event
        /// handled below. Without a parent TaskbarIcon nothing happens: no fade and no Closed
        /// event.
        /// </summary>
        private void CloseBalloon()
        {
            TaskbarIcon icon = TaskbarIcon.GetParentTaskbarIcon(this);
            if (icon != null)
            {
                icon.CloseBalloon();
            }
        }

        /// <summary>
        /// Marking the event handled stops the TaskbarIcon from closing the balloon itself. The
        /// popup closes instead when the fade-out storyboard completes.
        /// </summary>
        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // This flag is set before the fade starts, so mouse entry during the fade no longer
            // resets the close timer.
            isClosing = true;
            FadeOutPart.Begin();
        }

        /// <summary>
        /// Collapses all five icons and then shows the one matching Type, so exactly one is visible
        /// for a known type and none for any other value. It needs all five path parts, although
        /// OnTypeChanged checks only ExportPathPart.
        /// </summary>
        private void UpdateIcons()
        {
            ExportPathPart.Visibility = Visibility.Collapsed;
            LargeFileSendPathPart.Visibility = Visibility.Collapsed;
            SavePathPart.Visibility = Visibility.Collapsed;
            DownloadPathPart.Visibility = Visibility.Collapsed;
            PrintPathPart.Visibility = Visibility.Collapsed;

            switch (Type)
            {
                case ProgressAlertControlType.Export:
                    ExportPathPart.Visibility = Visibility.Visible;
                    break;

                case ProgressAlertControlType.LargeFileSend:
                    LargeFileSendPathPart.Visibility = Visibility.Visible;
                    break;

                case ProgressAlertControlType.Save:
                    SavePathPart.Visibility = Visibility.Visible;
                    break;

                case ProgressAlertControlType.Download:
                    DownloadPathPart.Visibility = Visibility.Visible;
                    break;

                case ProgressAlertControlType.Print:
                    PrintPathPart.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}

/*
 * Renders an alert card for a balloon shown by a Hardcodet TaskbarIcon: a title, a message, an
 * application name or a timestamp, and one of four type icons on a colored square. OnApplyTemplate
 * looks up the named template parts, wires the pointer and close-button handlers, builds a
 * fade-out storyboard and then applies the current Type and State. The Type and State change
 * callbacks skip their work until that has happened. Clicking the body runs Response and clicking
 * the close button raises Dismissed, and both then ask the parent icon to close the balloon. The
 * resulting BalloonClosing event is handled here to play a 300 ms fade, after which the hosting
 * Popup is closed and Closed is raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Hardcodet.Wpf.TaskbarNotification;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// These attributes declare what a template must provide: two visual states in one group and
    /// eleven named parts with their element types. OnApplyTemplate fetches parts by these names.
    /// The layout for each state is set in code by UpdateState rather than by a visual state
    /// transition.
    /// </summary>
    [TemplateVisualState(Name = DefaultState, GroupName = DefaultStates)]
    [TemplateVisualState(Name = EssentialState, GroupName = DefaultStates)]
    [TemplatePart(Name = MainGridPartName, Type = typeof(Grid))]
    [TemplatePart(Name = ApplicationNameTextBlockPartName, Type = typeof(TextBlock))]
    [TemplatePart(Name = TimestampTextBlockPartName, Type = typeof(TextBlock))]
    [TemplatePart(Name = TitleTextBlockPartName, Type = typeof(TextBlock))]
    [TemplatePart(Name = MessageTextBlockPartName, Type = typeof(TextBlock))]
    [TemplatePart(Name = IconBackgroundRectanglePartName, Type = typeof(Rectangle))]
    [TemplatePart(Name = CloseImageButtonPartName, Type = typeof(ImageButton))]
    [TemplatePart(Name = InformationPathPartName, Type = typeof(Path))]
    [TemplatePart(Name = SuccessPathPartName, Type = typeof(Path))]
    [TemplatePart(Name = WarningPathPartName, Type = typeof(Path))]
    [TemplatePart(Name = ErrorPathPartName, Type = typeof(Path))]
    public class StandardAlertControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The template must use these part names as x:Name values. GetTemplateChild in
        /// OnApplyTemplate resolves each part by this exact string, and a mismatched name or
        /// element type gives null for that part.
        /// </summary>
        internal const string MainGridPartName = "PART_MainGrid";
        internal const string ApplicationNameTextBlockPartName = "PART_ApplicationNameTextBlock";
        internal const string TimestampTextBlockPartName = "PART_TimestampTextBlock";
        internal const string TitleTextBlockPartName = "PART_TitleTextBlock";
        internal const string MessageTextBlockPartName = "PART_MessageTextBlock";
        internal const string IconBackgroundRectanglePartName = "PART_IconBackgroundRectangle";
        internal const string CloseImageButtonPartName = "PART_CloseImageButton";
        internal const string InformationPathPartName = "PART_InformationPath";
        internal const string SuccessPathPartName = "PART_SuccessPath";
        internal const string WarningPathPartName = "PART_WarningPath";
        internal const string ErrorPathPartName = "PART_ErrorPath";
        /// <summary>
        /// Group and state names listed for template authors. In this file they appear only in the
        /// class attributes.
        /// </summary>
        internal const string DefaultStates = "DefaultStates";
        internal const string DefaultState = "Default";
        internal const string EssentialState = "Essential";

        /// <summary>
        /// Set once the balloon starts closing and never cleared here, so hovering during the fade
        /// no longer resets the icon's close timer.
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// Raised after the fade-out storyboard completes and the hosting Popup has been closed. It
        /// does not fire unless a parent TaskbarIcon closes the balloon, because the fade starts
        /// only from OnBalloonClosing.
        /// </summary>
        public event EventHandler<EventArgs> Closed;
        /// <summary>
        /// Raised only from the close button, before the balloon is asked to close. Clicking the
        /// body or a timeout closes the balloon without raising it.
        /// </summary>
        public event EventHandler<EventArgs> Dismissed;

        /// <summary>
        /// Action run when the body is clicked. Its change callback also switches the cursor to a
        /// hand while an action is set.
        /// </summary>
        public static readonly DependencyProperty ResponseProperty
            = DependencyProperty.Register("Response", typeof(Action), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, OnResponseChanged));

        public static readonly DependencyProperty ApplicationNameProperty
            = DependencyProperty.Register("ApplicationName", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty TimestampProperty
            = DependencyProperty.Register("Timestamp", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty TitleProperty
            = DependencyProperty.Register("Title", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty MessageProperty
            = DependencyProperty.Register("Message", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        /// <summary>
        /// Defaults to Default, so a control that never sets State gets the Default layout when the
        /// template is applied.
        /// </summary>
        public static readonly DependencyProperty StateProperty
            = DependencyProperty.Register("State", typeof(StandardAlertControlState), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(StandardAlertControlState.Default, OnStateChanged));

        /// <summary>
        /// Defaults to Information, so a control without a Type shows the information icon and its
        /// background brush.
        /// </summary>
        public static readonly DependencyProperty TypeProperty
            = DependencyProperty.Register("Type", typeof(StandardAlertControlType), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(StandardAlertControlType.Information, OnTypeChanged));

        /// <summary>
        /// None of the brush and path-data properties from here on has a change callback. The icon
        /// background brushes are read only when UpdateBrushAndIcons runs. Changing one later does
        /// not repaint the square until Type changes to another value or the template is applied
        /// again.
        /// </summary>
        public static readonly DependencyProperty PrimaryTextBrushProperty
            = DependencyProperty.Register("PrimaryTextBrush", typeof(Brush), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty SecondaryTextBrushProperty
            = DependencyProperty.Register("SecondaryTextBrush", typeof(Brush), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty ActiveBrushProperty
            = DependencyProperty.Register("ActiveBrush", typeof(Brush), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty InactiveBrushProperty
            = DependencyProperty.Register("InactiveBrush", typeof(Brush), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty InformationIconBackgroundBrushProperty
            = DependencyProperty.Register("InformationIconBackgroundBrush", typeof(Brush), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty InformationIconPathDataProperty
            = DependencyProperty.Register("InformationIconPathData", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty SuccessIconBackgroundBrushProperty
            = DependencyProperty.Register("SuccessIconBackgroundBrush", typeof(Brush), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty SuccessIconPathDataProperty
            = DependencyProperty.Register("SuccessIconPathData", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty WarningIconBackgroundBrushProperty
            = DependencyProperty.Register("WarningIconBackgroundBrush", typeof(Brush), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty WarningIconPathDataProperty
            = DependencyProperty.Register("WarningIconPathData", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty ErrorIconBackgroundBrushProperty
            = DependencyProperty.Register("ErrorIconBackgroundBrush", typeof(Brush), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty ErrorIconPathDataProperty
            = DependencyProperty.Register("ErrorIconPathData", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        public static readonly DependencyProperty CloseIconPathDataProperty
            = DependencyProperty.Register("CloseIconPathData", typeof(string), typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(null, null));

        static StandardAlertControl()
        {
            // Points the default style key at this type, so WPF takes the template from the theme
            // style keyed by StandardAlertControl instead of the one for UserControl.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(StandardAlertControl),
                new FrameworkPropertyMetadata(typeof(StandardAlertControl)));
        }

        /// <summary>
        /// These parts are fetched in OnApplyTemplate and are null until then. MainGridPart also
        /// serves as the sign that the template has been applied, which the State and Type
        /// callbacks check.
        /// </summary>
        private Grid MainGridPart { get; set; }

        private TextBlock ApplicationNameTextBlockPart { get; set; }

        private TextBlock TimestampTextBlockPart { get; set; }

        private TextBlock TitleTextBlockPart { get; set; }

        private TextBlock MessageTextBlockPart { get; set; }

        private Rectangle IconBackgroundRectanglePart { get; set; }

        private ImageButton CloseImageButtonPart { get; set; }

        /// <summary>
        /// Built in code rather than taken from the template. It fades MainGridPart, and its
        /// Completed handler finishes the close.
        /// </summary>
        private Storyboard FadeOutPart { get; set; }

        private Path InformationPathPart { get; set; }

        private Path SuccessPathPart { get; set; }

        private Path WarningPathPart { get; set; }

        private Path ErrorPathPart { get; set; }

        /// <summary>
        /// Each static callback in this file casts the sender and passes the old and new values to
        /// a virtual instance method. A subclass can therefore override how the control reacts to a
        /// change.
        /// </summary>
        private static void OnResponseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
			var control = (StandardAlertControl)d;
			control.OnResponseChanged(e.OldValue, e.NewValue);
		}

		protected virtual void OnResponseChanged(object oldResponse, object newResponse)
        {
			// A hand cursor marks the body as clickable only while Response is set. Null leaves
			// the element without a cursor of its own. The body click closes the balloon either
			// way.
			Cursor = (newResponse != null) ? Cursors.Hand : null;
		}
		/// <summary>
		/// Typed wrapper over ResponseProperty. Setting a different value, including null, goes
		/// through OnResponseChanged.
		/// </summary>
		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.Category("Content")]
		[System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
		public Action Response
        {
			get
            {
				return (Action)GetValue(ResponseProperty);
			}
			set
            {
				SetValue(ResponseProperty, value);
			}
		}

		/// <summary>
		/// The application-name text block is visible only in the Default state, because
		/// UpdateState collapses it in every other state.
		/// </summary>
		[System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Text")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string ApplicationName
        {
            get
            {
                return (string)this.GetValue(ApplicationNameProperty);
            }
            set
            {
                this.SetValue(ApplicationNameProperty, value);
            }
        }

        /// <summary>
        /// The timestamp text block is shown only when State is not Default. The Default layout
        /// collapses it.
        /// </summary>
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Text")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string Timestamp
        {
            get
            {
                return (string)this.GetValue(TimestampProperty);
            }
            set
            {
                this.SetValue(TimestampProperty, value);
            }
        }


        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Text")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string Title
        {
            get
            {
                return (string)this.GetValue(TitleProperty);
            }
            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Text")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string Message
        {
            get
            {
                return (string)this.GetValue(MessageProperty);
            }
            set
            {
                this.SetValue(MessageProperty, value);
            }
        }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (StandardAlertControl)d;
            control.OnStateChanged(e.OldValue, e.NewValue);
        }

        protected virtual void OnStateChanged(object oldState, object newState)
        {
            // A change that arrives before the template is applied is not lost, because
            // OnApplyTemplate calls UpdateState with the current State at its end.
            if (this.MainGridPart == null)
            {
                return;
            }

            // newState holds the boxed enum. ToString gives its name and Enum.Parse turns the name
            // back into the enum, e.g. Essential becomes "Essential" and then Essential again, so
            // the value passed on equals the new State.
            StandardAlertControlState state = (StandardAlertControlState)
                Enum.Parse(typeof(StandardAlertControlState), newState.ToString());

            UpdateState(state);
        }

        /// <summary>
        /// Rearranges the shared parts for the two layouts. Default keeps the style's background,
        /// shows the application name, puts the title in row 1 and gives the message one row in row
        /// 2. Every other value shows the timestamp, sets a transparent background, moves the title
        /// to row 0 and lets the message span rows 1 and 2.
        /// </summary>
        private void UpdateState(StandardAlertControlState state)
        {
            if (StandardAlertControlState.Default == state)
            {
                // ClearValue removes the local Transparent brush set by the other branch, so the
                // background falls back to whatever the style or inheritance supplies. Assigning a
                // brush here would pin a local value instead.
                this.ClearValue(Control.BackgroundProperty);
                this.ApplicationNameTextBlockPart.Visibility = System.Windows.Visibility.Visible;
                this.TimestampTextBlockPart.Visibility = System.Windows.Visibility.Collapsed;
                Grid.SetRow(this.TitleTextBlockPart, 1);
                Grid.SetRow(this.MessageTextBlockPart, 2);
                Grid.SetRowSpan(this.MessageTextBlockPart, 1);
                // Thickness order is left, top, right, bottom. The negative top pulls the message
                // 2.5 units up toward the title, against 4 units in the other layout.
                this.MessageTextBlockPart.Margin = new Thickness(0.0d, -2.5d, 16.0d, 13.0d);
            }
            else
            {
                // A new Transparent brush is set as a local value. It overrides the style's
                // background until the Default branch clears it.
                this.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                this.ApplicationNameTextBlockPart.Visibility = System.Windows.Visibility.Collapsed;
                this.TimestampTextBlockPart.Visibility = System.Windows.Visibility.Visible;
                Grid.SetRow(this.TitleTextBlockPart, 0);
                // The title is limited to a single column in this layout.
                Grid.SetColumnSpan(this.TitleTextBlockPart, 1);
                Grid.SetRow(this.MessageTextBlockPart, 1);
                // The message takes the row the title gave up as well as its own: rows 1 and 2
                // here, against row 2 alone in the Default layout.
                Grid.SetRowSpan(this.MessageTextBlockPart, 2);
                this.MessageTextBlockPart.Margin = new Thickness(0.0d, -4.0d, 16.0d, 13.0d);
            }
        }
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Content")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public StandardAlertControlState State
        {
            get
            {
                return (StandardAlertControlState)GetValue(StateProperty);
            }
            set
            {
                SetValue(StateProperty, value);
            }
        }

        private static void OnTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (StandardAlertControl)d;
            control.OnTypeChanged(e.OldValue, e.NewValue);
        }

        protected virtual void OnTypeChanged(object oldType, object newType)
        {
            // Same guard as in OnStateChanged. OnApplyTemplate applies the current Type later
            // through UpdateBrushAndIcons.
            if (this.MainGridPart == null)
            {
                return;
            }

            this.UpdateBrushAndIcons();
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Content")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public StandardAlertControlType Type
        {
            get
            {
                return (StandardAlertControlType)GetValue(TypeProperty);
            }
            set
            {
                SetValue(TypeProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Brush")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public Brush PrimaryTextBrush
        {
            get
            {
                return (Brush)this.GetValue(PrimaryTextBrushProperty);
            }
            set
            {
                this.SetValue(PrimaryTextBrushProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Brush")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public Brush SecondaryTextBrush
        {
            get
            {
                return (Brush)this.GetValue(SecondaryTextBrushProperty);
            }
            set
            {
                this.SetValue(SecondaryTextBrushProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Brush")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public Brush ActiveBrush
        {
            get
            {
                return (Brush)this.GetValue(ActiveBrushProperty);
            }
            set
            {
                this.SetValue(ActiveBrushProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Brush")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public Brush InactiveBrush
        {
            get
            {
                return (Brush)this.GetValue(InactiveBrushProperty);
            }
            set
            {
                this.SetValue(InactiveBrushProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Brush")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public Brush InformationIconBackgroundBrush
        {
            get
            {
                return (Brush)this.GetValue(InformationIconBackgroundBrushProperty);
            }
            set
            {
                this.SetValue(InformationIconBackgroundBrushProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Image")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string InformationIconPathData
        {
            get
            {
                return (string)this.GetValue(InformationIconPathDataProperty);
            }
            set
            {
                this.SetValue(InformationIconPathDataProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Brush")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public Brush SuccessIconBackgroundBrush
        {
            get
            {
                return (Brush)this.GetValue(SuccessIconBackgroundBrushProperty);
            }
            set
            {
                this.SetValue(SuccessIconBackgroundBrushProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Image")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string SuccessIconPathData
        {
            get
            {
                return (string)this.GetValue(SuccessIconPathDataProperty);
            }
            set
            {
                this.SetValue(SuccessIconPathDataProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Brush")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public Brush WarningIconBackgroundBrush
        {
            get
            {
                return (Brush)this.GetValue(WarningIconBackgroundBrushProperty);
            }
            set
            {
                this.SetValue(WarningIconBackgroundBrushProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Image")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string WarningIconPathData
        {
            get
            {
                return (string)this.GetValue(WarningIconPathDataProperty);
            }
            set
            {
                this.SetValue(WarningIconPathDataProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Brush")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public Brush ErrorIconBackgroundBrush
        {
            get
            {
                return (Brush)this.GetValue(ErrorIconBackgroundBrushProperty);
            }
            set
            {
                this.SetValue(ErrorIconBackgroundBrushProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Image")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string ErrorIconPathData
        {
            get
            {
                return (string)this.GetValue(ErrorIconPathDataProperty);
            }
            set
            {
                this.SetValue(ErrorIconPathDataProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Image")]
        [System.Windows.Localizability(System.Windows.LocalizationCategory.Label)]
        public string CloseIconPathData
        {
            get
            {
                return (string)this.GetValue(CloseIconPathDataProperty);
            }
            set
            {
                this.SetValue(CloseIconPathDataProperty, value);
            }
        }

        /// <summary>
        /// Resolves the parts, wires the handlers and then pushes the current Type and State, both
        /// of which their change callbacks skipped while MainGridPart was null. MainGridPart and
        /// CloseImageButtonPart are used right away, so the template must supply them with the
        /// declared types.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.ApplicationNameTextBlockPart = this.GetTemplateChild(ApplicationNameTextBlockPartName) as TextBlock;
            this.TimestampTextBlockPart = this.GetTemplateChild(TimestampTextBlockPartName) as TextBlock;
            this.TitleTextBlockPart = this.GetTemplateChild(TitleTextBlockPartName) as TextBlock;
            this.MessageTextBlockPart = this.GetTemplateChild(MessageTextBlockPartName) as TextBlock;
            this.InformationPathPart = this.GetTemplateChild(InformationPathPartName) as Path;
            this.WarningPathPart = this.GetTemplateChild(WarningPathPartName) as Path;
            this.SuccessPathPart = this.GetTemplateChild(SuccessPathPartName) as Path;
            this.ErrorPathPart = this.GetTemplateChild(ErrorPathPartName) as Path;
            this.MainGridPart = this.GetTemplateChild(MainGridPartName) as Grid;
            this.MainGridPart.MouseEnter += (obj, args) =>
            {
                // Once closing has started, the timer is left alone so the fade and the popup
                // close can finish.
                if (this.isClosing)
                {
                    return;
                }

                // Finds the TaskbarIcon that owns this balloon. It is null when the control is not
                // hosted as that icon's balloon, and then a hover does nothing.
                var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
                if (taskbarIcon != null)
                {
                    // Each hover resets the icon's balloon close timer, so a pending timeout does
                    // not close the balloon while the pointer is over it.
                    taskbarIcon.ResetBalloonCloseTimer();
                }
            };
            // Any mouse button pressed on the body runs Response if one is set and then closes the
            // balloon, even when Response is null. Response runs first, so an exception from it
            // skips the close.
            this.MainGridPart.MouseDown += (obj, args) =>
            {
                this.Response?.Invoke();

                this.CloseBalloon();
            };

            this.IconBackgroundRectanglePart = this.GetTemplateChild(IconBackgroundRectanglePartName) as Rectangle;
            this.CloseImageButtonPart = this.GetTemplateChild(CloseImageButtonPartName) as ImageButton;
            this.CloseImageButtonPart.Click += (obj, args) =>
            {
                // Dismissed is raised before CloseBalloon, so its handlers run while the balloon
                // is still fully visible.
                this.Dismissed?.Invoke(this, new EventArgs());

                this.CloseBalloon();
            };

            // Created only after MainGridPart is assigned, because the storyboard targets that
            // element.
            this.FadeOutPart = this.CreateFadeOutStoryboard();
            this.FadeOutPart.Completed += (obj, args) =>
            {
                // The control must be the direct child of a Popup, which is how the taskbar icon
                // hosts custom balloons. The cast throws for any other parent.
                var popUp = (Popup)this.Parent;

                // Closing the popup here is what removes the balloon, since OnBalloonClosing
                // marked the icon's closing event as handled.
                popUp.IsOpen = false;

                // Closed follows the popup close, so listeners see the balloon already gone.
                this.Closed?.Invoke(this, new EventArgs());
            };

            // Routes the icon's BalloonClosing event for this element to OnBalloonClosing. This is
            // how a timeout or a CloseBalloon call turns into the fade.
            TaskbarIcon.AddBalloonClosingHandler(this, this.OnBalloonClosing);

            // Applies the current Type and State now that the parts exist, which covers values set
            // before the template was applied.
            UpdateBrushAndIcons();

            UpdateState(this.State);
        }

        /// <summary>
        /// Builds a 300 ms opacity animation on MainGridPart from 1.0 to 0.2. SplineDoubleKeyFrame
        /// with its default spline interpolates linearly, so at 150 ms the opacity is 1.0 - 0.8 ×
        /// 0.5 = 0.6. The grid ends at 0.2, not 0, and the popup close in the Completed handler is
        /// what hides it.
        /// </summary>
        private Storyboard CreateFadeOutStoryboard()
        {
            var doubleAnimation = new DoubleAnimationUsingKeyFrames();
            Storyboard.SetTarget(doubleAnimation, this.MainGridPart);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(OpacityProperty));
            doubleAnimation.KeyFrames.Add(
                new SplineDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                    Value = 1.0
                });

            doubleAnimation.KeyFrames.Add(
                new SplineDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(300)),
                    Value = 0.2
                });

            var storyboard = new Storyboard();
            storyboard.Children.Add(doubleAnimation);

            return storyboard;
        }

        /// <summary>
        /// Asks the parent icon to close its balloon. The icon then raises BalloonClosing, which
        /// OnBalloonClosing turns into the fade, the popup close and the Closed event. Without a
        /// parent icon nothing happens: there is no fade, no popup close and no Closed event.
        /// </summary>
        private void CloseBalloon()
        {
            var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            if (taskbarIcon != null)
            {
                taskbarIcon.CloseBalloon();
            }
        }

        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            // Marking the event handled keeps the icon from closing the popup itself, so the fade
            // can play. isClosing is set before the fade starts, so hovers during the fade are
            // ignored.
            e.Handled = true;
            this.isClosing = true;
            this.FadeOutPart.Begin();
        }

        /// <summary>
        /// Hides all four icon paths first, so only the path for the new Type stays visible. It
        /// then shows that path and fills the square with the matching brush. A Type outside the
        /// four cases leaves every path collapsed and the fill as it was.
        /// </summary>
        private void UpdateBrushAndIcons()
        {
            this.InformationPathPart.Visibility = Visibility.Collapsed;
            this.SuccessPathPart.Visibility = Visibility.Collapsed;
            this.WarningPathPart.Visibility = Visibility.Collapsed;
            this.ErrorPathPart.Visibility = Visibility.Collapsed;

            // Brushes are read at call time. For example, Type = Warning sets the fill to the
            // current WarningIconBackgroundBrush and shows only PART_WarningPath.
            switch (Type)
            {
                case StandardAlertControlType.Information:
                    this.IconBackgroundRectanglePart.Fill = InformationIconBackgroundBrush;
                    this.InformationPathPart.Visibility = Visibility.Visible;
                    break;
                case StandardAlertControlType.Success:
                    this.IconBackgroundRectanglePart.Fill = SuccessIconBackgroundBrush;
                    this.SuccessPathPart.Visibility = Visibility.Visible;
                    break;
                case StandardAlertControlType.Warning:
                    this.IconBackgroundRectanglePart.Fill = WarningIconBackgroundBrush;
                    this.WarningPathPart.Visibility = Visibility.Visible;
                    break;
                case StandardAlertControlType.Error:
                    this.IconBackgroundRectanglePart.Fill = ErrorIconBackgroundBrush;
                    this.ErrorPathPart.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}

/*
 * Provides a WPF text-entry control whose template supplies an inner TextBox, a reset button and a
 * suggestion popup. Instead of computing suggestions itself, it turns typing, clicks and keys into
 * calls on bound ICommand properties. Context is pushed into the TextBox, waiting for Loaded when
 * no template part exists yet, while typed text flows out through GetSuggestionsCommand; a flag
 * keeps programmatic writes from raising that command. Setting IsPopupOpen takes subtree mouse
 * capture, and class-level mouse, capture and focus handlers then decide when to close the popup,
 * going through RequestCloseCommand when one is bound. UpdateVisualState maps enablement, hover,
 * focus and text presence onto the declared state groups and is re-run after most of these
 * changes.
 */
#region

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Evrania.Logging;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

#endregion

namespace Evrania.Services.Outlook.UI.Controls
{
	/// <summary>
	/// These attributes advertise three visual state groups and three named parts to template
	/// authors. UpdateVisualState moves to one state in each group on every call. The code checks
	/// the part fields for null before using them, so a template may leave parts out.
	/// </summary>
	[TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
	[TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
	[TemplateVisualState(Name = "Watermarked", GroupName = "WatermarkedStates")]
	[TemplateVisualState(Name = "UnWatermarked", GroupName = "WatermarkedStates")]
	[TemplatePart(Name = TextboxPartName, Type = typeof(TextBox))]
	[TemplatePart(Name = ResetButtonPartName, Type = typeof(ImageButton))]
	[TemplatePart(Name = PopupPartName, Type = typeof(Popup))]
	[StyleTypedPropertyAttribute(Property = ResetButtonStyleName, StyleTargetType = typeof(ImageButton))]
	public class AutoCompleteTextBox : ContentControl
	{
		#region Member

		/// <summary>
		/// Element names looked up in OnApplyTemplate. A template must use these exact names, or
		/// the matching part field stays null.
		/// </summary>
		internal const string TextboxPartName = "PART_Textbox";
		internal const string ResetButtonPartName = "PART_ResetButton";
		internal const string PopupPartName = "PART_Popup";
		/// <summary>
		/// This name is both the registered name of the ResetButtonStyle dependency property and
		/// the Property value of the StyleTypedProperty attribute, so changing it affects both.
		/// </summary>
		internal const string ResetButtonStyleName = "ResetButtonStyle";

		/// <summary>
		/// Defaults for the brush properties registered in the static constructor. The Brushes
		/// members are shared instances, so every control that keeps a default refers to the same
		/// brush object.
		/// </summary>
		private static readonly Brush DefaultDisabledBorderBrush = Brushes.DarkGray;
		private static readonly Brush DefaultHoverBorderBrush = Brushes.DimGray;
		private static readonly Brush DefaultActiveBorderBrush = Brushes.Black;
		private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.LightGray;
		private static readonly Brush DefaultHoverBackgroundBrush = Brushes.White;
		private static readonly Brush DefaultActiveBackgroundBrush = Brushes.White;
		private static readonly Brush DefaultDisabledForegroundBrush = Brushes.DarkGray;
		private static readonly Brush DefaultHoverForegroundBrush = Brushes.DimGray;
		private static readonly Brush DefaultActiveForegroundBrush = Brushes.Black;
		private static readonly Brush DefaultDisabledWatermarkBrush = Brushes.LightGray;
		private static readonly Brush DefaultHoverWatermarkBrush = Brushes.DarkGray;
		private static readonly Brush DefaultActiveWatermarkBrush = Brushes.LightGray;
		private static readonly Brush DefaultWatermarkBrush = Brushes.Gray;

		/// <summary>
		/// True only while SetContextInternal assigns the TextBox text. The TextChanged handler
		/// that runs during that assignment still updates HasText and the visual state, but it
		/// skips GetSuggestionsCommand.
		/// </summary>
		private bool _dontRaiseCommands;

		/// <summary>
		/// Filled by OnApplyTemplate. Each field is null before a template is applied, or when the
		/// template lacks an element of that name and type.
		/// </summary>
		internal TextBox TextBoxPart;
		internal ImageButton ResetButtonPart;
		internal Popup PopupPart;

		/// <summary>
		/// Computed once in the static constructor and returned by DTypeThemeStyleKey for every
		/// instance.
		/// </summary>
		internal static DependencyObjectType _dType;

		#endregion

		#region Construction

		/// <summary>
		/// Registers every dependency property of the control, so the static readonly property
		/// fields declared further down get their values here rather than where they are declared.
		/// The constructor also overrides inherited metadata and installs the class-level mouse and
		/// focus handlers.
		/// </summary>
		static AutoCompleteTextBox()
		{
			// Context defaults to an empty string. Every change, whether set locally or through a
			// binding, passes through OnContextChanged into SetContextInternal, which writes the
			// TextBox.
			ContextProperty = DependencyProperty.Register("Context", typeof(string), typeof(AutoCompleteTextBox),
			                                              new FrameworkPropertyMetadata(string.Empty,
			                                                                            FrameworkPropertyMetadataOptions.
			                                                                            	Journal, OnContextChanged));

			// HasText is registered read-only. Only code holding the private key can set it, so
			// outside bindings can read it but not write it.
			HasTextPropertyKey = DependencyProperty.RegisterReadOnly("HasText",
			                                                         typeof(bool), typeof(AutoCompleteTextBox),
			                                                         new FrameworkPropertyMetadata(false));

			HasTextProperty = HasTextPropertyKey.DependencyProperty;

			ActivePresenterProperty =
				DependencyProperty.Register("ActivePresenter",
				                            typeof(object), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(null, OnActivePresenterChanged));

			// No change callback is attached. The style is only stored, and nothing in this class
			// applies it to ResetButtonPart.
			ResetButtonStyleProperty =
				DependencyProperty.Register(ResetButtonStyleName, typeof(Style),
				                            typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(null, null));

			ActiveBackgroundBrushProperty =
				DependencyProperty.Register("ActiveBackgroundBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultActiveBackgroundBrush));

			HoverBackgroundBrushProperty =
				DependencyProperty.Register("HoverBackgroundBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush));

			DisabledBackgroundBrushProperty =
				DependencyProperty.Register("DisabledBackgroundBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush));

			ActiveForegroundBrushProperty =
				DependencyProperty.Register("ActiveForegroundBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultActiveForegroundBrush));

			HoverForegroundBrushProperty =
				DependencyProperty.Register("HoverForegroundBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultHoverForegroundBrush));

			DisabledForegroundBrushProperty =
				DependencyProperty.Register("DisabledForegroundBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush));

			ActiveBorderBrushProperty =
				DependencyProperty.Register("ActiveBorderBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultActiveBorderBrush));

			HoverBorderBrushProperty =
				DependencyProperty.Register("HoverBorderBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultHoverBorderBrush));

			DisabledBorderBrushProperty =
				DependencyProperty.Register("DisabledBorderBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultDisabledBorderBrush));

			// With the default of false, the watermark state is dropped once the control itself is
			// focused. With true, it stays until text exists, following the condition in
			// UpdateVisualState.
			KeepWatermarkOnGotFocusProperty =
				DependencyProperty.Register("KeepWatermarkOnGotFocus", typeof(bool),
				                            typeof(AutoCompleteTextBox),
				                            new UIPropertyMetadata(false));

			WatermarkProperty =
				DependencyProperty.Register("Watermark", typeof(string), typeof(AutoCompleteTextBox));

			WatermarkBrushProperty =
				DependencyProperty.Register("WatermarkBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultWatermarkBrush));

			ActiveWatermarkBrushProperty =
				DependencyProperty.Register("ActiveWatermarkBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultActiveWatermarkBrush));

			HoverWatermarkBrushProperty =
				DependencyProperty.Register("HoverWatermarkBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultHoverWatermarkBrush));

			DisabledWatermarkBrushProperty =
				DependencyProperty.Register("DisabledWatermarkBrush",
				                            typeof(Brush), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(DefaultDisabledWatermarkBrush));

			// The default is half the primary screen height, read once when the type is first
			// used. For a screen 1080 pixels high that gives 540. The callback only refreshes the
			// visual state.
			PopupMaxHeightProperty =
				DependencyProperty.Register("PopupMaxHeight",
				                            typeof(double), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(SystemParameters.PrimaryScreenHeight / 2,
				                                                          OnVisualStatePropertyChanged));

			// This property and the two width limits below invalidate measure when they change.
			// Each one also refreshes the visual state through the shared callback.
			PopupMinHeightProperty =
				DependencyProperty.Register("PopupMinHeight",
				                            typeof(double), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(0D,
				                                                          FrameworkPropertyMetadataOptions.AffectsMeasure,
				                                                          OnVisualStatePropertyChanged));

			PopupMaxWidthProperty =
				DependencyProperty.Register("PopupMaxWidth",
				                            typeof(double), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(Double.PositiveInfinity,
				                                                          FrameworkPropertyMetadataOptions.AffectsMeasure,
				                                                          OnVisualStatePropertyChanged));

			PopupMinWidthProperty =
				DependencyProperty.Register("PopupMinWidth",
				                            typeof(double), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(0D,
				                                                          FrameworkPropertyMetadataOptions.AffectsMeasure,
				                                                          OnVisualStatePropertyChanged));

			// Changes go through OnIsPopupOpenChanged, which takes or releases mouse capture.
			// Measure and arrange are invalidated as well.
			IsPopupOpenProperty =
				DependencyProperty.Register("IsPopupOpen",
				                            typeof(bool), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(false,
				                                                          FrameworkPropertyMetadataOptions.AffectsMeasure |
				                                                          FrameworkPropertyMetadataOptions.
				                                                          	AffectsArrange, OnIsPopupOpenChanged));

			PopupContentTemplateSelectorProperty =
				DependencyProperty.Register("PopupContentTemplateSelector", typeof(DataTemplateSelector),
				                            typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

			// The five command properties default to null. Each call site tests for null before
			// use, so an unbound command skips its action. The exception is RequestCloseCommand:
			// when it is unbound, Close clears IsPopupOpen directly.
			GetSuggestionsCommandProperty =
				DependencyProperty.Register("GetSuggestionsCommand",
				                            typeof(ICommand), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(null, null));

			FocusSuggestionCommandProperty =
				DependencyProperty.Register("FocusSuggestionCommand",
				                            typeof(ICommand), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(null, null));

			ExecuteCommandProperty =
				DependencyProperty.Register("ExecuteCommand",
				                            typeof(ICommand), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(null, null));

			ResetCommandProperty =
				DependencyProperty.Register("ResetCommand",
				                            typeof(ICommand), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(null, null));

			RequestCloseCommandProperty =
				DependencyProperty.Register("RequestCloseCommand",
				                            typeof(ICommand), typeof(AutoCompleteTextBox),
				                            new FrameworkPropertyMetadata(null, null));

			// Tab order is scoped to this control's own subtree. Ctrl+Tab and arrow-key navigation
			// are switched off inside it, and arrow keys are instead consumed by KeyDownHandler.
			KeyboardNavigation.TabNavigationProperty.OverrideMetadata(
				typeof(AutoCompleteTextBox),
				new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));

			KeyboardNavigation.ControlTabNavigationProperty.OverrideMetadata(
				typeof(AutoCompleteTextBox),
				new FrameworkPropertyMetadata(KeyboardNavigationMode.None));

			KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(
				typeof(AutoCompleteTextBox),
				new FrameworkPropertyMetadata(KeyboardNavigationMode.None));

			// The coercion callback forces ToolTipService.IsEnabled to false while the popup is
			// open. OnIsPopupOpenChanged re-runs the coercion on every toggle.
			ToolTipService.IsEnabledProperty.OverrideMetadata(
				typeof(AutoCompleteTextBox),
				new FrameworkPropertyMetadata(null, CoerceToolTipIsEnabled));

			// Makes default style lookup use this type as its key, so the control's template comes
			// from a style keyed by AutoCompleteTextBox.
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(AutoCompleteTextBox),
				new FrameworkPropertyMetadata(typeof(AutoCompleteTextBox)));

			// Caches the runtime type descriptor once for the whole class rather than once per
			// instance.
			_dType = DependencyObjectType.FromSystemType(typeof(AutoCompleteTextBox));

			// Class handlers run for every instance. Together with the two mouse-button handlers
			// below, this one ties closing the popup to the state of mouse capture.
			EventManager.RegisterClassHandler(typeof(AutoCompleteTextBox), Mouse.LostMouseCaptureEvent,
			                                  new MouseEventHandler(OnLostMouseCapture));

			// Must catch Button.Click events which can be handled by inner elements
			EventManager.RegisterClassHandler(typeof(AutoCompleteTextBox), Mouse.MouseDownEvent,
			                                  new MouseButtonEventHandler(OnMouseButtonDown), true);

			// The preview handler sees presses before the TextBox handles them. That is how a
			// click in the text area can request suggestions while the popup is closed.
			EventManager.RegisterClassHandler(typeof(AutoCompleteTextBox), Mouse.PreviewMouseDownEvent,
			                                  new MouseButtonEventHandler(OnPreviewMouseButtonDown));

			// When focus lands on the control itself, OnGotFocus redirects it into the TextBox.
			EventManager.RegisterClassHandler(typeof(AutoCompleteTextBox), GotFocusEvent,
			                                  new RoutedEventHandler(OnGotFocus));

			// Enabling or disabling the control re-runs UpdateVisualState, so the Disabled state
			// is entered or left at once.
			IsEnabledProperty.OverrideMetadata(
				typeof(AutoCompleteTextBox),
				new UIPropertyMetadata(OnVisualStatePropertyChanged));
		}

		/// <summary>
		/// Resolves the parts of the template that was just applied and hooks their events.
		/// OnTemplateChanged, which runs before a new template's parts are resolved, removes the
		/// handlers from the previous parts, so switching templates does not leave stale or
		/// duplicate subscriptions.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The as casts give null for an element of the wrong type instead of throwing, which
			// leaves that part absent.
			TextBoxPart = GetTemplateChild(TextboxPartName) as TextBox;
			ResetButtonPart = GetTemplateChild(ResetButtonPartName) as ImageButton;
			PopupPart = GetTemplateChild(PopupPartName) as Popup;

			if (TextBoxPart != null)
			{
				TextBoxPart.TextChanged += OnEditableTextBoxTextChanged;
			}

			if (PopupPart != null)
			{
				PopupPart.MouseDown += OnPopupMouseDown;
			}

			// Sets the initial states without transitions, so the first appearance is not
			// animated.
			UpdateVisualState(false);
		}

		/// <summary>
		/// At this point the part fields still refer to the elements of the old template, so the
		/// handlers are removed from them before OnApplyTemplate replaces the fields.
		/// </summary>
		protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
		{
			base.OnTemplateChanged(oldTemplate, newTemplate);

			if (TextBoxPart != null)
			{
				TextBoxPart.TextChanged -= OnEditableTextBoxTextChanged;
			}

			if (PopupPart != null)
			{
				PopupPart.MouseDown -= OnPopupMouseDown;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets the key for this instance that is exposed to the Styling.
		/// </summary>
		internal DependencyObjectType DTypeThemeStyleKey
		{
			get { return _dType; }
		}

		/// <summary>
		/// Shared change callback for the popup size properties and IsEnabled. A sender that is not
		/// an AutoCompleteTextBox is ignored.
		/// </summary>
		internal static void OnVisualStatePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			var acd = o as AutoCompleteTextBox;
			if (acd != null)
			{
				acd.UpdateVisualState(true);
			}
		}

		/// <summary>
		/// Called with transitions from the property callbacks and from focus changes. Called
		/// without transitions after template application, text and Context writes, and popup
		/// toggles.
		/// </summary>
		protected internal virtual void UpdateVisualState(bool useTransitions = false)
		{
			// Disabled takes priority over MouseOver, so a disabled control shows Disabled even
			// while it is hovered.
			if (!IsEnabled)
			{
				VisualStateManager.GoToState(this, "Disabled", useTransitions);
			}
			else
			{
				if (IsMouseOver)
				{
					VisualStateManager.GoToState(this, "MouseOver", useTransitions);
				}
				else
				{
					VisualStateManager.GoToState(this, "Normal", useTransitions);
				}
			}

			// Focused or Unfocused follows IsKeyboardFocusWithin.
			if (!IsKeyboardFocusWithin)
			{
				VisualStateManager.GoToState(this, "Unfocused", useTransitions);
			}
			else
			{
				VisualStateManager.GoToState(this, "Focused", useTransitions);
			}

			// This reduces to (KeepWatermarkOnGotFocus or not IsFocused) and not HasText, where
			// IsFocused belongs to the control itself and not to the inner TextBox. Example: with
			// the flag false and empty text, a focused control shows UnWatermarked. With the flag
			// true, it stays Watermarked until HasText turns true.
			if (((!KeepWatermarkOnGotFocus && !IsFocused) || KeepWatermarkOnGotFocus) && !HasText)
			{
				VisualStateManager.GoToState(this, "Watermarked", useTransitions);
			}
			else
			{
				VisualStateManager.GoToState(this, "UnWatermarked", useTransitions);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Supplies the custom automation peer that UI automation clients see for this control.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new AutoCompleteTextBoxAutomationPeer(this);
		}

		#endregion

		#region Dependency Properties

		#region ContextProperty

		[Bindable(true)]
		[Category("Content")]
		[Localizability(LocalizationCategory.Label)]
		public string Context
		{
			get { return (string)GetValue(ContextProperty); }
			set { SetValue(ContextProperty, value); }
		}

		public static readonly DependencyProperty ContextProperty;

		private static void OnContextChanged(DependencyObject d,
		                                     DependencyPropertyChangedEventArgs e)
		{
			var me = (AutoCompleteTextBox)d;
			me.OnContextChanged(e.OldValue, e.NewValue);
		}

		/// <summary>
		/// Converts the new value with ToString. A null maps to null, and SetContextInternal then
		/// writes an empty string.
		/// </summary>
		protected virtual void OnContextChanged(object oldContext, object newContext)
		{
			SetContextInternal(newContext == null ? null : newContext.ToString());
		}

		/// <summary>
		/// Pushes a Context value into the TextBox, so the text follows the property even when it
		/// is set before the template exists.
		/// </summary>
		private void SetContextInternal(string context)
		{
			// If no TextBox part exists yet, template application is forced once, so a template
			// that is already available can be used immediately.
			if (TextBoxPart == null)
			{
				ApplyTemplate();
			}
			if (TextBoxPart == null)
			{
				// Still no TextBox, so the write is retried when Loaded fires. OnLoaded reads
				// Context again at that time.
				Loaded += OnLoaded;
				return;
			}

			// The text is being written directly now, so any pending Loaded retry is removed.
			Loaded -= OnLoaded;

			// Skipping a value equal to the current text avoids a needless write and leaves the
			// caret where the user put it. A null context against an empty TextBox still enters
			// this branch, because null is not equal to the empty string, and it writes an empty
			// string.
			if (context != TextBoxPart.Text)
			{
				// TextChanged fires during the assignment below. Without the flag, every
				// programmatic Context update would call GetSuggestionsCommand as if the user had
				// typed.
				_dontRaiseCommands = true;
				TextBoxPart.Text = context ?? string.Empty;
				// Moves the caret after the last character. For "abc" the caret index becomes 3,
				// and for empty text it becomes 0.
				TextBoxPart.CaretIndex = TextBoxPart?.Text?.Length ?? 0;
				UpdateVisualState();
				_dontRaiseCommands = false;
			}
		}

		/// <summary>
		/// Deferred retry from SetContextInternal. It uses the Context value current at load time,
		/// not the one from when the retry was queued.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			SetContextInternal(Context);
		}

		#endregion

		#region HasTextProperty

		private static readonly DependencyPropertyKey HasTextPropertyKey;

		[Bindable(BindableSupport.Yes, BindingDirection.OneWay)]
		public bool HasText
		{
			get
			{
				object value = GetValue(HasTextProperty);
				// The value is read as an object and checked for null before unboxing. The
				// registered default is false.
				return (value != null) && (bool)value;
			}
			// In this class, HasText is set only from the TextChanged handler, through the private
			// key.
			protected set { SetValue(HasTextPropertyKey, value); }
		}

		public static readonly DependencyProperty HasTextProperty;

		#endregion

		#region ActiveContent

		[Bindable(true)]
		[Category("Content")]
		[Localizability(LocalizationCategory.Label)]
		public object ActivePresenter
		{
			get { return GetValue(ActivePresenterProperty); }
			set { SetValue(ActivePresenterProperty, value); }
		}

		public static readonly DependencyProperty ActivePresenterProperty;

		private static void OnActivePresenterChanged(DependencyObject d,
		                                             DependencyPropertyChangedEventArgs e)
		{
			var me = (AutoCompleteTextBox)d;
			me.OnActivePresenterChanged(e.OldValue, e.NewValue);
		}

		/// <summary>
		/// Keeps the logical tree in step with the property. The previous presenter is detached as
		/// a logical child before the new one is attached, so this control never holds both.
		/// </summary>
		protected virtual void OnActivePresenterChanged(object oldActivePresenter,
		                                                object newActivePresenter)
		{
			RemoveLogicalChild(oldActivePresenter);
			AddLogicalChild(newActivePresenter);
		}

		#endregion

		#region ResetButtonStyleProperty

		[Bindable(true)]
		[Category("Content")]
		[Localizability(LocalizationCategory.Label)]
		public Style ResetButtonStyle
		{
			get { return (Style)GetValue(ResetButtonStyleProperty); }
			set { SetValue(ResetButtonStyleProperty, value); }
		}

		public static readonly DependencyProperty ResetButtonStyleProperty;

		#endregion

		#region ActiveBackgroundBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush ActiveBackgroundBrush
		{
			get { return (Brush)GetValue(ActiveBackgroundBrushProperty); }
			set { SetValue(ActiveBackgroundBrushProperty, value); }
		}

		public static readonly DependencyProperty ActiveBackgroundBrushProperty;

		#endregion

		#region HoverBackgroundBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush HoverBackgroundBrush
		{
			get { return (Brush)GetValue(HoverBackgroundBrushProperty); }
			set { SetValue(HoverBackgroundBrushProperty, value); }
		}

		public static readonly DependencyProperty HoverBackgroundBrushProperty;

		#endregion

		#region DisabledBackgroundBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush DisabledBackgroundBrush
		{
			get { return (Brush)GetValue(DisabledBackgroundBrushProperty); }
			set { SetValue(DisabledBackgroundBrushProperty, value); }
		}

		public static readonly DependencyProperty DisabledBackgroundBrushProperty;

		#endregion

		#region ActiveForegroundBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush ActiveForegroundBrush
		{
			get { return (Brush)GetValue(ActiveForegroundBrushProperty); }
			set { SetValue(ActiveForegroundBrushProperty, value); }
		}

		public static readonly DependencyProperty ActiveForegroundBrushProperty;

		#endregion

		#region HoverForegroundBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush HoverForegroundBrush
		{
			get { return (Brush)GetValue(HoverForegroundBrushProperty); }
			set { SetValue(HoverForegroundBrushProperty, value); }
		}

		public static readonly DependencyProperty HoverForegroundBrushProperty;

		#endregion

		#region DisabledForegroundBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush DisabledForegroundBrush
		{
			get { return (Brush)GetValue(DisabledForegroundBrushProperty); }
			set { SetValue(DisabledForegroundBrushProperty, value); }
		}

		public static readonly DependencyProperty DisabledForegroundBrushProperty;

		#endregion

		#region ActiveBorderBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush ActiveBorderBrush
		{
			get { return (Brush)GetValue(ActiveBorderBrushProperty); }
			set { SetValue(ActiveBorderBrushProperty, value); }
		}

		public static readonly DependencyProperty ActiveBorderBrushProperty;

		#endregion

		#region HoverBorderBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush HoverBorderBrush
		{
			get { return (Brush)GetValue(HoverBorderBrushProperty); }
			set { SetValue(HoverBorderBrushProperty, value); }
		}

		public static readonly DependencyProperty HoverBorderBrushProperty;

		#endregion

		#region DisabledBorderBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush DisabledBorderBrush
		{
			get { return (Brush)GetValue(DisabledBorderBrushProperty); }
			set { SetValue(DisabledBorderBrushProperty, value); }
		}

		public static readonly DependencyProperty DisabledBorderBrushProperty;

		#endregion

		#region KeepWatermarkOnGotFocusProperty

		public bool KeepWatermarkOnGotFocus
		{
			get
			{
				var value = GetValue(KeepWatermarkOnGotFocusProperty);
				return (value != null) && (bool)value;
			}
			set { SetValue(KeepWatermarkOnGotFocusProperty, value); }
		}

		public static readonly DependencyProperty KeepWatermarkOnGotFocusProperty;

		#endregion

		#region WatermarkProperty

		[Bindable(true, BindingDirection.OneWay)]
		public string Watermark
		{
			get { return (string)GetValue(WatermarkProperty); }
			set { SetValue(WatermarkProperty, value); }
		}

		public static readonly DependencyProperty WatermarkProperty;

		#endregion

		#region WatermarkBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush WatermarkBrush
		{
			get { return (Brush)GetValue(WatermarkBrushProperty); }
			set { SetValue(WatermarkBrushProperty, value); }
		}

		public static readonly DependencyProperty WatermarkBrushProperty;

		#endregion

		#region ActiveWatermarkBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush ActiveWatermarkBrush
		{
			get { return (Brush)GetValue(ActiveWatermarkBrushProperty); }
			set { SetValue(ActiveWatermarkBrushProperty, value); }
		}

		public static readonly DependencyProperty ActiveWatermarkBrushProperty;

		#endregion

		#region HoverWatermarkBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush HoverWatermarkBrush
		{
			get { return (Brush)GetValue(HoverWatermarkBrushProperty); }
			set { SetValue(HoverWatermarkBrushProperty, value); }
		}

		public static readonly DependencyProperty HoverWatermarkBrushProperty;

		#endregion

		#region DisabledWatermarkBrushProperty

		[Bindable(true, BindingDirection.OneWay)]
		public Brush DisabledWatermarkBrush
		{
			get { return (Brush)GetValue(DisabledWatermarkBrushProperty); }
			set { SetValue(DisabledWatermarkBrushProperty, value); }
		}

		public static readonly DependencyProperty DisabledWatermarkBrushProperty;

		#endregion

		#region PopupMaxHeightProperty

		[Bindable(true)]
		[Category("Layout")]
		[TypeConverter(typeof(LengthConverter))]
		public double PopupMaxHeight
		{
			get { return (double)GetValue(PopupMaxHeightProperty); }
			set { SetValue(PopupMaxHeightProperty, value); }
		}

		public static readonly DependencyProperty PopupMaxHeightProperty;

		#endregion

		#region PopupMinHeight

		[Bindable(true)]
		[Category("Layout")]
		[TypeConverter(typeof(LengthConverter))]
		public double PopupMinHeight
		{
			get { return (double)GetValue(PopupMinHeightProperty); }
			set { SetValue(PopupMinHeightProperty, value); }
		}

		public static readonly DependencyProperty PopupMinHeightProperty;

		#endregion

		#region PopupMaxWidthProperty

		[Bindable(true)]
		[Category("Layout")]
		[TypeConverter(typeof(LengthConverter))]
		public double PopupMaxWidth
		{
			get { return (double)GetValue(PopupMaxWidthProperty); }
			set { SetValue(PopupMaxWidthProperty, value); }
		}

		public static readonly DependencyProperty PopupMaxWidthProperty;

		#endregion

		#region PopupMinWidthProperty

		[Bindable(true)]
		[Category("Layout")]
		[TypeConverter(typeof(LengthConverter))]
		public double PopupMinWidth
		{
			get { return (double)GetValue(PopupMinWidthProperty); }
			set { SetValue(PopupMinWidthProperty, value); }
		}

		public static readonly DependencyProperty PopupMinWidthProperty;

		#endregion

		#region IsPopupOpenProperty

		[Bindable(true)]
		[Browsable(false)]
		[Category("Appearance")]
		public bool IsPopupOpen
		{
			get
			{
				object value = GetValue(IsPopupOpenProperty);
				return (value != null) && (bool)value;
			}
			set { SetValue(IsPopupOpenProperty, value); }
		}

		public static readonly DependencyProperty IsPopupOpenProperty;

		/// <summary>
		/// Opening takes mouse capture for the whole subtree, so presses outside the control still
		/// reach its class handlers. Closing returns focus to the TextBox where needed and releases
		/// capture.
		/// </summary>
		private static void OnIsPopupOpenChanged(DependencyObject d,
		                                         DependencyPropertyChangedEventArgs e)
		{
			var me = (AutoCompleteTextBox)d;
			var open = (bool)e.NewValue;
			if (open)
			{
				Mouse.Capture(me, CaptureMode.SubTree);
			}
			else
			{
				// Focus may sit in the popup or on the reset button when the popup closes. Calling
				// Focus on the control raises GotFocus with the control as source, and OnGotFocus
				// then moves focus into the TextBox with the caret at the end.
				if (me.IsKeyboardFocusWithin)
				{
					// Ensure this control gets the keyboard focus if the TextBoxPart doesn't have it

					if (me.TextBoxPart != null && !me.TextBoxPart.IsKeyboardFocusWithin)
					{
						me.Focus();
					}
				}

				// Capture is released only when this control holds it, so capture taken by another
				// element is left alone.
				if (me.HasCapture)
				{
					Mouse.Capture(null);
				}
			}

			// The tooltip coercion reads only IsPopupOpen. Re-running it here turns tooltips off
			// while the popup is open and restores the requested value once it closes.
			me.CoerceValue(ToolTipService.IsEnabledProperty);
			me.UpdateVisualState();
		}

		#endregion

		#region PopupContentTemplateSelectorProperty

		[Localizability(LocalizationCategory.None)]
		public DataTemplateSelector PopupContentTemplateSelector
		{
			get { return (DataTemplateSelector)GetValue(PopupContentTemplateSelectorProperty); }
			set { SetValue(PopupContentTemplateSelectorProperty, value); }
		}

		public static readonly DependencyProperty PopupContentTemplateSelectorProperty;

		#endregion
		  
		#region ToolTipService.IsEnabled override

		/// <summary>
		/// Returning false while the popup is open overrides any local or styled value. When the
		/// popup is closed, the requested value passes through unchanged.
		/// </summary>
		private static object CoerceToolTipIsEnabled(DependencyObject d, object value)
		{
			var me = (AutoCompleteTextBox)d;
			if (me.IsPopupOpen)
				return false;
			else
				return value;
		}

		#endregion

		#region GetSuggestionsCommand
		[Bindable(true)]
		[Category("Action")]
		[Localizability(LocalizationCategory.NeverLocalize)]
		public ICommand GetSuggestionsCommand
		{
			get { return (ICommand)GetValue(GetSuggestionsCommandProperty); }
			set { SetValue(GetSuggestionsCommandProperty, value); }
		}

		public static readonly DependencyProperty GetSuggestionsCommandProperty;
		#endregion

		#region FocusSuggestionCommand
		[Bindable(true)]
		[Category("Action")]
		[Localizability(LocalizationCategory.NeverLocalize)]
		public ICommand FocusSuggestionCommand
		{
			get { return (ICommand)GetValue(FocusSuggestionCommandProperty); }
			set { SetValue(FocusSuggestionCommandProperty, value); }
		}

		public static readonly DependencyProperty FocusSuggestionCommandProperty;
		#endregion

		#region ExecuteCommand
		[Bindable(true)]
		[Category("Action")]
		[Localizability(LocalizationCategory.NeverLocalize)]
		public ICommand ExecuteCommand
		{
			get { return (ICommand)GetValue(ExecuteCommandProperty); }
			set { SetValue(ExecuteCommandProperty, value); }
		}

		public static readonly DependencyProperty ExecuteCommandProperty;
		#endregion

		#region ResetCommandProperty

		[Bindable(true)]
		[Category("Action")]
		[Localizability(LocalizationCategory.NeverLocalize)]
		public ICommand ResetCommand
		{
			get { return (ICommand)GetValue(ResetCommandProperty); }
			set { SetValue(ResetCommandProperty, value); }
		}

		public static readonly DependencyProperty ResetCommandProperty;
		#endregion

		#region RequestCloseCommandProperty

		[Bindable(true)]
		[Category("Action")]
		[Localizability(LocalizationCategory.NeverLocalize)]
		public ICommand RequestCloseCommand
		{
			get { return (ICommand)GetValue(RequestCloseCommandProperty); }
			set { SetValue(RequestCloseCommandProperty, value); }
		}

		public static readonly DependencyProperty RequestCloseCommandProperty;
		
		#endregion

		#endregion

		#region Events

		#region Private

		/// <summary>
		/// Marks presses inside the popup as handled, so ordinary handlers further up ignore them.
		/// The MouseDown class handler is registered to see handled events, but it closes the popup
		/// only for presses that originate on the control itself.
		/// </summary>
		private void OnPopupMouseDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Runs for user edits and programmatic writes alike. HasText becomes true at one character
		/// or more. Example: typing "a" into an empty box sets HasText to true and requests
		/// suggestions for "a". Deleting the last character sends an empty string.
		/// </summary>
		private void OnEditableTextBoxTextChanged(object sender, TextChangedEventArgs args)
		{
			HasText = TextBoxPart.Text.Length >= 1;

			if (!_dontRaiseCommands)
			{
				// Both CanExecute and Execute receive the current text. An unbound command makes
				// the condition false, so nothing is requested.
				if (GetSuggestionsCommand?.CanExecute(TextBoxPart.Text) ?? false)
				{
					GetSuggestionsCommand.Execute(TextBoxPart.Text);
				}
			}

			UpdateVisualState();
		}
		#endregion

		#region Internal

		/// <summary>
		/// Does nothing when the popup is already closed. When RequestCloseCommand is bound,
		/// closing is left to that command: nothing here clears IsPopupOpen, and the popup stays
		/// open if CanExecute returns false.
		/// </summary>
		internal void Close()
		{
			if (!IsPopupOpen)
			{
				return;
			}

			if (RequestCloseCommand != null)
			{
				if (RequestCloseCommand.CanExecute(null))
				{
					RequestCloseCommand.Execute(null);
				}
			}
			else
			{
				// SetCurrentValue changes the value without replacing a binding on IsPopupOpen, so
				// a bound source stays attached.
				SetCurrentValue(IsPopupOpenProperty, false);
			}
		}

		// Do the visual and parent relationship result in a descendent relationship?  
		// We can't just use IsDescendantOf because we don't want to enforce visual  
		// ancestory. 
		[System.Security.SecuritySafeCritical]
		private static bool IsAncestorOf(Visual visual, Visual ancestor)
		{
			// as long as visual is not null, and they have some familial ancestor relationship  
			if ((visual != null) && (ancestor != null))
			{
				var source = PresentationSource.FromVisual(ancestor) as System.Windows.Interop.HwndSource;
				if ((source != null) && !source.IsDisposed)
				{
					// it doesn't have to be a Visual ancestor chain, but we do 
					// have it to see if they are in the same tree. 
					return ancestor.IsAncestorOf(visual);
				}
			}
			return false;
		}

		// Sets the keyboard focus to the TextBoxPart if possible and ensures that the  
		// keyboard caret is after the last character  
		private static void OnGotFocus(object sender, RoutedEventArgs e)
		{
			var me = (AutoCompleteTextBox)sender;
			// Acts only when no other handler has claimed the event and the control itself is the
			// focus target. Focus that lands directly on the TextBox or the reset button is left
			// where it is. After the redirect, the event is marked handled.
			if (!e.Handled && (me.TextBoxPart != null) && Equals(e.OriginalSource, me))
			{
				// Set the actually focus onto the editable TextBoxPart of this control
				me.TextBoxPart.Focus();

				// Ensure that the caret is after the last character in the
				// editable TextBoxPart
				me.TextBoxPart.CaretIndex = me.TextBoxPart.Text.Length;
				e.Handled = true;
			}
		}
		#endregion

		#region Protected
		/// <summary>
		/// True only when the control itself holds capture. Capture held by one of its children
		/// counts as false.
		/// </summary>
		private bool HasCapture
		{
			get { return Equals(Mouse.Captured, this); }
		}

		/// <summary>
		/// Reports effective keyboard focus when the control, the TextBox, the reset button or the
		/// popup holds keyboard focus, rather than only the control itself.
		/// </summary>
		protected override bool HasEffectiveKeyboardFocus
		{
			get
			{
				var result = base.HasEffectiveKeyboardFocus;

				if (TextBoxPart != null)
				{
					result |= TextBoxPart.IsKeyboardFocusWithin;
				}

				if (ResetButtonPart != null)
				{
					result |= ResetButtonPart.IsKeyboardFocusWithin;
				}

				if (PopupPart != null)
				{
					result |= PopupPart.IsKeyboardFocusWithin;
				}

				return result;
			}
		}

		/// <summary>
		/// Only keys whose original source is the TextBox are processed here, in the tunnelling
		/// phase, before the TextBox handles them itself. Keys from other elements reach
		/// KeyDownHandler through OnKeyDown.
		/// </summary>
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (Equals(e.OriginalSource, TextBoxPart))
			{
				KeyDownHandler(e);
			}
		}

		protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnIsKeyboardFocusWithinChanged(e);
			// Transitions are used because focus changes come from user interaction.
			UpdateVisualState(true);

			if (IsPopupOpen && !IsKeyboardFocusWithin)
			{
				// Close is called only when no element now has keyboard focus. Close may in turn
				// defer to RequestCloseCommand.
				var newFocus = Keyboard.FocusedElement as DependencyObject;

				// Close the PopupPart only if focus is not being moved to another element.
				if (newFocus == null)
					Close();
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			KeyDownHandler(e);
		}

		/// <summary>
		/// Reacts only to Up, Down, Escape and Return, and marks each of them handled even when its
		/// command is unbound or refuses. Any other key passes through untouched and unhandled.
		/// </summary>
		protected virtual void KeyDownHandler(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Up:
				case Key.Down:
					e.Handled = true;
					// The Key value is passed as the command parameter, so one command can tell Up
					// from Down.
					if (FocusSuggestionCommand?.CanExecute(e.Key) ?? false)
					{
						FocusSuggestionCommand.Execute(e.Key);
					}
					break;

				case Key.Escape:
					e.Handled = true;
					// Escape calls ResetCommand with a null parameter and does not touch the text
					// or the popup itself.
					if (ResetCommand?.CanExecute(null) ?? false)
					{
						ResetCommand.Execute(null);
					}
					break;

				case Key.Return:
					e.Handled = true;
					// Return sends Context, not the TextBox text. The two differ whenever Context
					// has not been updated from what the user typed.
					if (ExecuteCommand?.CanExecute(Context) ?? false)
					{
						ExecuteCommand.Execute(Context);
					}
					break;
			}
		}

		#endregion

		#region Static

		// Be aware sometimes our composite control SOMEHOW doesn't keep  
		// the mouse capture and we lose the popup out from under ourselves! 
		// This can happen for a variety of reasons such as dev has custom button inside our  
		// control which properly refires the Click event but then  
		// something captures the Mouse outside of our requirements. 
		private static void OnLostMouseCapture(object sender, MouseEventArgs e)
		{
			// If this control still holds capture, nothing happens. If a child lost capture while
			// the popup is open and no element holds it now, capture is taken back and the event
			// marked handled. If the control itself lost capture and nothing holds it now, the
			// popup closes. If capture moved to some other element, nothing changes.
			var me = (AutoCompleteTextBox)sender;

			// Re-check for mouse capture and if our popup is open, so we 
			// can get some consistency going here. 
			if (!Equals(Mouse.Captured, me))
			{
				// But make sure the items did not set the original source and 
				// we just need to close, (the typical mouseup close scenario) 
				if (!Equals(e.OriginalSource, me))
				{
					if (me.IsPopupOpen && (Mouse.Captured == null))
					{
						// So either the control or some sub-item seems to 
						// have lost capture somehow. Lets re-capture and stop 
						// processing further mouse events. 
						Mouse.Capture(me, CaptureMode.SubTree);
						e.Handled = true;
					}
				}
				else if (Mouse.Captured == null)
				{
					// It's just that we no longer have capture so make sure 
					// we close and move on. 
					me.Close();
				}
			}
		}

		// Allows us to use the Click event but handles top level element only
		private static void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Registered to receive handled events as well, so this runs even for presses that
			// inner elements consumed, and it marks every press handled. The popup closes only for
			// a press whose source is the control while it holds capture, which is how a press
			// outside the control arrives during subtree capture.
			var me = (AutoCompleteTextBox)sender;
			e.Handled = true;
			if (Equals(Mouse.Captured, me) && Equals(e.OriginalSource, me))
			{
				me.Close();
			}
		}

		private static void OnPreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
		{
			var me = (AutoCompleteTextBox)sender;

			// A source that is not a Visual, or a missing TextBox part, skips the check entirely.
			var source = (e.OriginalSource as Visual);
			var textbox = me.TextBoxPart as Visual;
			if ((source != null) && (textbox != null))
			{
				// A press inside the TextBox while the popup is closed requests suggestions for
				// the current text, even an empty one. Presses while the popup is open reach the
				// TextBox as usual and request nothing here.
				if (textbox.IsAncestorOf(source) && !me.IsPopupOpen)
				{
					if (me.GetSuggestionsCommand?.CanExecute(me.TextBoxPart.Text) ?? false)
					{
						me.GetSuggestionsCommand.Execute(me.TextBoxPart.Text);
					}
				}
			}
		}
		#endregion

		#endregion
	}
}

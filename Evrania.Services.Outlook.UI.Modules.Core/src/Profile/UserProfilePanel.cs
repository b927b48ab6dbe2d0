/*
 * A WPF button that stores the look and content of a user entry as dependency properties. These
 * cover an avatar image with its size, dock side and margin; an address, display name and
 * description, each with its own brush, font and margin; visibility switches; and brush pairs for
 * hover, inactive, active and disabled looks. The class has no layout or drawing code of its own,
 * so these values take effect only where an applied style or template reads them. Each property
 * pairs a static default field with a registered DependencyProperty and a thin CLR wrapper. A null
 * avatar is coerced to a placeholder image, and a change of IsSelected is re-raised as a bubbling
 * routed event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Evrania.Services.Outlook.UI.Modules.Core.Profile
{
    /// <summary>
    /// Deriving from Button keeps click, command and keyboard behaviour. The wrappers below must
    /// stay plain GetValue/SetValue calls, because bindings, styles and animations write these
    /// values through the property system and never run the CLR setters.
    /// </summary>
    public class UserProfilePanel : Button
    {
        #region Avatar

        /// <summary>
        /// Loaded once, when the class is first initialized, from an image resource packed into
        /// this module's assembly. It serves both as the metadata default of Avatar and as the
        /// fallback returned by CoerceAvatar. C# runs static field initializers in source order, so
        /// this field has to stay above AvatarProperty; if it were moved below, the registration
        /// would capture null as the default.
        /// </summary>
        private static readonly ImageSource DefaultAvatar =
            new BitmapImage(new Uri($"pack://application:,,,/Evrania.Services.Outlook.UI.Modules.Core;component/Assets/PersonPlaceholder.png"));

        /// <summary>
        /// Coerce callback for Avatar. WPF calls it whenever the value is set or re-evaluated, and
        /// its return value becomes the effective value. When a binding pushes null because its
        /// source has no picture, readers get DefaultAvatar while null stays stored as the base
        /// value. Any non-null image passes through unchanged.
        /// </summary>
        private static object CoerceAvatar(DependencyObject element, object value)
        {
            //When Avatar null
            if (value == null)
            {
                return DefaultAvatar;
            }
            return value;
        }

        /// <summary>
        /// Bindable, Category and Localizability only inform designers and tools. Category groups
        /// the property in a property grid, and LocalizationCategory.None marks its value as not to
        /// be localized. None of them changes behaviour at run time.
        /// </summary>
        [Bindable(true)]
        [Category("UserPic"), Localizability(LocalizationCategory.None)]
        public ImageSource Avatar
        {
            get => (ImageSource)GetValue(AvatarProperty);
            set => SetValue(AvatarProperty, value);
        }
        /// <summary>
        /// Registered with CoerceAvatar as its coerce callback and no change callback.
        /// AffectsRender means any change of the effective value, including one produced by
        /// coercion, schedules a new render pass.
        /// </summary>
        public static readonly DependencyProperty AvatarProperty =
            DependencyProperty.Register(
                "Avatar", typeof(ImageSource), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultAvatar, FrameworkPropertyMetadataOptions.AffectsRender, null,
                    CoerceAvatar));

        #endregion

        #region ShowUserPic

        /// <summary>
        /// Defaults to true, so the avatar flag is on unless a caller switches it off. Like the
        /// other default fields here, it is read once, by the registration just below.
        /// </summary>
        private static readonly bool DefaultShowUserPic = true;

        [Bindable(true)]
        [Category("UserPic"), Localizability(LocalizationCategory.None)]
        public bool ShowUserPic
        {
            get => (bool)GetValue(ShowUserPicProperty);
            set => SetValue(ShowUserPicProperty, value);
        }
        public static readonly DependencyProperty ShowUserPicProperty =
            DependencyProperty.Register(
                "ShowUserPic", typeof(bool), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultShowUserPic, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region UserPicSize

        /// <summary>
        /// Declared as double, so the integer literal 30 is converted at compile time. Registration
        /// throws if the boxed default's type does not match typeof(double), and that would fail
        /// the whole type's initialization.
        /// </summary>
        private static readonly double DefaultUserPicSize = 30;

        [Bindable(true)]
        [Category("UserPic"), Localizability(LocalizationCategory.None)]
        public double UserPicSize
        {
            get => (double)GetValue(UserPicSizeProperty);
            set => SetValue(UserPicSizeProperty, value);
        }
        /// <summary>
        /// UserPicSize is not range-checked or coerced, so zero, negative or NaN values are stored
        /// as given and reach whatever reads them.
        /// </summary>
        public static readonly DependencyProperty UserPicSizeProperty =
            DependencyProperty.Register(
                "UserPicSize", typeof(double), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultUserPicSize, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region UserPicPosition

        /// <summary>
        /// Dock.Left by default. The property only carries the Dock value and places nothing
        /// itself.
        /// </summary>
        private static readonly Dock DefaultUserPicPosition = Dock.Left;

        [Bindable(true)]
        [Category("UserPic"), Localizability(LocalizationCategory.None)]
        public Dock UserPicPosition
        {
            get => (Dock)GetValue(UserPicPositionProperty);
            set => SetValue(UserPicPositionProperty, value);
        }
        public static readonly DependencyProperty UserPicPositionProperty =
            DependencyProperty.Register(
                "UserPicPosition", typeof(Dock), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultUserPicPosition, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region UserPicMargin

        /// <summary>
        /// Thickness is a struct, so this zero margin is boxed into the metadata once, and each
        /// getter call unboxes a separate copy. Changing that copy never changes the stored
        /// default.
        /// </summary>
        private static readonly Thickness DefaultUserPicMargin = new Thickness(0, 0, 0, 0);

        [Bindable(true)]
        [Category("UserPic"), Localizability(LocalizationCategory.None)]
        public Thickness UserPicMargin
        {
            get => (Thickness)GetValue(UserPicMarginProperty);
            set => SetValue(UserPicMarginProperty, value);
        }
        public static readonly DependencyProperty UserPicMarginProperty =
            DependencyProperty.Register(
                "UserPicMargin", typeof(Thickness), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultUserPicMargin, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region ArrowMargin

        /// <summary>
        /// Zero on all four sides by default, like the other margin defaults in this class.
        /// </summary>
        private static readonly Thickness DefaultArrowMargin = new Thickness(0, 0, 0, 0);

        [Bindable(true)]
        [Category("UserPic"), Localizability(LocalizationCategory.None)]
        public Thickness ArrowMargin
        {
            get => (Thickness)GetValue(ArrowMarginProperty);
            set => SetValue(ArrowMarginProperty, value);
        }
        public static readonly DependencyProperty ArrowMarginProperty =
            DependencyProperty.Register(
                "ArrowMargin", typeof(Thickness), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultArrowMargin, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region ArrowFill

        /// <summary>
        /// The same brush object is the default for every instance that leaves ArrowFill unset.
        /// Assigning a new brush to one panel replaces only that panel's value.
        /// </summary>
        private static readonly Brush DefaultArrowFill = new SolidColorBrush(Colors.White);

        [Bindable(true)]
        [Category("UserPic"), Localizability(LocalizationCategory.None)]
        public Brush ArrowFill
        {
            get => (Brush)GetValue(ArrowFillProperty);
            set => SetValue(ArrowFillProperty, value);
        }
        public static readonly DependencyProperty ArrowFillProperty =
            DependencyProperty.Register(
                "ArrowFill", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultArrowFill, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region EmailAddress

        /// <summary>
        /// Address has no default field; the registration below passes null directly.
        /// </summary>
        [Bindable(true)]
        [Category("Email Address"), Localizability(LocalizationCategory.None)]
        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }
        /// <summary>
        /// Null by default, with no validation or coercion, so null, empty or malformed text is
        /// stored exactly as given.
        /// </summary>
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register(
                "Address", typeof(string), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region DisplayName

        /// <summary>
        /// Shares its designer Category with Description. Like Address, it is null by default and
        /// is neither validated nor coerced.
        /// </summary>
        [Bindable(true)]
        [Category("Email DisplayName"), Localizability(LocalizationCategory.None)]
        public string DisplayName
        {
            get => (string)GetValue(DisplayNameProperty);
            set => SetValue(DisplayNameProperty, value);
        }
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register(
                "DisplayName", typeof(string), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region Description

        [Bindable(true)]
        [Category("Email DisplayName"), Localizability(LocalizationCategory.None)]
        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register(
                "Description", typeof(string), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region ShowText

        /// <summary>
        /// ShowText starts true while ShowDescription starts false. No callback links the two, so
        /// setting one never changes the other.
        /// </summary>
        private static readonly bool DefaultShowText = true;

        [Bindable(true)]
        [Category("Text"), Localizability(LocalizationCategory.None)]
        public bool ShowText
        {
            get => (bool)GetValue(ShowTextProperty);
            set => SetValue(ShowTextProperty, value);
        }
        public static readonly DependencyProperty ShowTextProperty =
            DependencyProperty.Register(
                "ShowText", typeof(bool), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultShowText, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region ShowDescription

        private static readonly bool DefaultShowDescription = false;

        [Bindable(true)]
        [Category("Text"), Localizability(LocalizationCategory.None)]
        public bool ShowDescription
        {
            get => (bool)GetValue(ShowDescriptionProperty);
            set => SetValue(ShowDescriptionProperty, value);
        }
        public static readonly DependencyProperty ShowDescriptionProperty =
            DependencyProperty.Register(
                "ShowDescription", typeof(bool), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultShowDescription, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region IsContainedInsideNavigationControl

        /// <summary>
        /// Only a stored flag. Nothing in this class reads it, so any difference it makes comes
        /// from a style or template that binds to it.
        /// </summary>
        private static readonly bool DefaultIsContainedInsideNavigationControl = false;

        [Bindable(true)]
        [Category("Layout"), Localizability(LocalizationCategory.None)]
        public bool IsContainedInsideNavigationControl
        {
            get => (bool)GetValue(IsContainedInsideNavigationControlProperty);
            set => SetValue(IsContainedInsideNavigationControlProperty, value);
        }
        public static readonly DependencyProperty IsContainedInsideNavigationControlProperty =
            DependencyProperty.Register(
                "IsContainedInsideNavigationControl", typeof(bool), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultIsContainedInsideNavigationControl, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region DisplayNameForegroundBrush

        /// <summary>
        /// White by default; the description and email-address brushes below also default to white.
        /// </summary>
        private static readonly Brush DefaultDisplayNameForegroundBrush = new SolidColorBrush(Colors.White);
        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public Brush DisplayNameForegroundBrush
        {
            get => (Brush)GetValue(DisplayNameForegroundBrushProperty);
            set => SetValue(DisplayNameForegroundBrushProperty, value);
        }
        public static readonly DependencyProperty DisplayNameForegroundBrushProperty =
            DependencyProperty.Register(
                "DisplayNameForegroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDisplayNameForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DisplayNameFontFamily

        /// <summary>
        /// Building a FontFamily from a name does no font lookup here; the name is resolved only
        /// when text that uses it is formatted.
        /// </summary>
        private static readonly FontFamily DefaultDisplayNameFontFamily = new FontFamily("SegoeUI");
        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public FontFamily DisplayNameFontFamily
        {
            get => (FontFamily)GetValue(DisplayNameFontFamilyProperty);
            set => SetValue(DisplayNameFontFamilyProperty, value);
        }
        public static readonly DependencyProperty DisplayNameFontFamilyProperty =
            DependencyProperty.Register(
                "DisplayNameFontFamily", typeof(FontFamily), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDisplayNameFontFamily,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DisplayNameFontWeight

        /// <summary>
        /// FontWeight is a struct, so the Regular weight is boxed once into the metadata, as with
        /// the Thickness defaults.
        /// </summary>
        private static readonly FontWeight DefaultDisplayNameFontWeight = FontWeights.Regular;
        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public FontWeight DisplayNameFontWeight
        {
            get => (FontWeight)GetValue(DisplayNameFontWeightProperty);
            set => SetValue(DisplayNameFontWeightProperty, value);
        }
        public static readonly DependencyProperty DisplayNameFontWeightProperty =
            DependencyProperty.Register(
                "DisplayNameFontWeight", typeof(FontWeight), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDisplayNameFontWeight,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DisplayNameFontSize

        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public double DisplayNameFontSize
        {
            get => (double)GetValue(DisplayNameFontSizeProperty);
            set => SetValue(DisplayNameFontSizeProperty, value);
        }
        /// <summary>
        /// The default is written as 14.0 rather than 14 because the metadata default must already
        /// be a double. A boxed int would make this registration throw when the class is first
        /// initialized.
        /// </summary>
        public static readonly DependencyProperty DisplayNameFontSizeProperty =
            DependencyProperty.Register(
                "DisplayNameFontSize", typeof(double), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(14.0, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DisplayNameMargin

        private static readonly Thickness DefaultDisplayNameMargin = new Thickness(0, 0, 0, 0);

        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public Thickness DisplayNameMargin
        {
            get => (Thickness)GetValue(DisplayNameMarginProperty);
            set => SetValue(DisplayNameMarginProperty, value);
        }
        public static readonly DependencyProperty DisplayNameMarginProperty =
            DependencyProperty.Register(
                "DisplayNameMargin", typeof(Thickness), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDisplayNameMargin, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DescriptionForegroundBrush

        /// <summary>
        /// The description brush and fonts are grouped under the same designer Category as the
        /// display-name fonts, so a property grid lists them together.
        /// </summary>
        private static readonly Brush DefaultDescriptionForegroundBrush = new SolidColorBrush(Colors.White);
        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public Brush DescriptionForegroundBrush
        {
            get => (Brush)GetValue(DescriptionForegroundBrushProperty);
            set => SetValue(DescriptionForegroundBrushProperty, value);
        }
        public static readonly DependencyProperty DescriptionForegroundBrushProperty =
            DependencyProperty.Register(
                "DescriptionForegroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDescriptionForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DescriptionFontFamily

        private static readonly FontFamily DefaultDescriptionFontFamily = new FontFamily("SegoeUI");
        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public FontFamily DescriptionFontFamily
        {
            get => (FontFamily)GetValue(DescriptionFontFamilyProperty);
            set => SetValue(DescriptionFontFamilyProperty, value);
        }
        public static readonly DependencyProperty DescriptionFontFamilyProperty =
            DependencyProperty.Register(
                "DescriptionFontFamily", typeof(FontFamily), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDescriptionFontFamily,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DescriptionFontWeight

        private static readonly FontWeight DefaultDescriptionFontWeight = FontWeights.Regular;
        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public FontWeight DescriptionFontWeight
        {
            get => (FontWeight)GetValue(DescriptionFontWeightProperty);
            set => SetValue(DescriptionFontWeightProperty, value);
        }
        public static readonly DependencyProperty DescriptionFontWeightProperty =
            DependencyProperty.Register(
                "DescriptionFontWeight", typeof(FontWeight), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDescriptionFontWeight,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DescriptionFontSize

        /// <summary>
        /// Defaults to 9.0, smaller than the 14.0 display-name size and the 12.0 email-address
        /// size. The literal is written with a decimal point for the same type-matching reason as
        /// DisplayNameFontSize.
        /// </summary>
        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public double DescriptionFontSize
        {
            get => (double)GetValue(DescriptionFontSizeProperty);
            set => SetValue(DescriptionFontSizeProperty, value);
        }
        public static readonly DependencyProperty DescriptionFontSizeProperty =
            DependencyProperty.Register(
                "DescriptionFontSize", typeof(double), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(9.0, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DescriptionMargin

        private static readonly Thickness DefaultDescriptionMargin = new Thickness(0, 0, 0, 0);

        [Bindable(true)]
        [Category("Email DisplayName Font"), Localizability(LocalizationCategory.None)]
        public Thickness DescriptionMargin
        {
            get => (Thickness)GetValue(DescriptionMarginProperty);
            set => SetValue(DescriptionMarginProperty, value);
        }
        public static readonly DependencyProperty DescriptionMarginProperty =
            DependencyProperty.Register(
                "DescriptionMargin", typeof(Thickness), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDescriptionMargin, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region EmailAddressForegroundBrush

        private static readonly Brush DefaultEmailAddressForegroundBrush = new SolidColorBrush(Colors.White);
        [Bindable(true)]
        [Category("Email Address Font"), Localizability(LocalizationCategory.None)]
        public Brush EmailAddressForegroundBrush
        {
            get => (Brush)GetValue(EmailAddressForegroundBrushProperty);
            set => SetValue(EmailAddressForegroundBrushProperty, value);
        }
        public static readonly DependencyProperty EmailAddressForegroundBrushProperty =
            DependencyProperty.Register(
                "EmailAddressForegroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDisplayNameForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region EmailAddressFontFamily

        /// <summary>
        /// The email-address font settings mirror the display-name ones. Each has its own default
        /// object and its own property, so changing one family never affects the others.
        /// </summary>
        private static readonly FontFamily DefaultEmailAddressFontFamily = new FontFamily("SegoeUI");
        [Bindable(true)]
        [Category("Email Address Font"), Localizability(LocalizationCategory.None)]
        public FontFamily EmailAddressFontFamily
        {
            get => (FontFamily)GetValue(EmailAddressFontFamilyProperty);
            set => SetValue(EmailAddressFontFamilyProperty, value);
        }
        public static readonly DependencyProperty EmailAddressFontFamilyProperty =
            DependencyProperty.Register(
                "EmailAddressFontFamily", typeof(FontFamily), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultEmailAddressFontFamily,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region EmailAddressFontWeight

        private static readonly FontWeight DefaultEmailAddressFontWeight = FontWeights.Regular;
        [Bindable(true)]
        [Category("Email Address Font"), Localizability(LocalizationCategory.None)]
        public FontWeight EmailAddressFontWeight
        {
            get => (FontWeight)GetValue(EmailAddressFontWeightProperty);
            set => SetValue(EmailAddressFontWeightProperty, value);
        }
        public static readonly DependencyProperty EmailAddressFontWeightProperty =
            DependencyProperty.Register(
                "EmailAddressFontWeight", typeof(FontWeight), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultEmailAddressFontWeight,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region EmailAddressFontSize

        [Bindable(true)]
        [Category("Email Address Font"), Localizability(LocalizationCategory.None)]
        public double EmailAddressFontSize
        {
            get => (double)GetValue(EmailAddressFontSizeProperty);
            set => SetValue(EmailAddressFontSizeProperty, value);
        }
        /// <summary>
        /// 12.0, again written as a double literal so the metadata default matches typeof(double).
        /// </summary>
        public static readonly DependencyProperty EmailAddressFontSizeProperty =
            DependencyProperty.Register(
                "EmailAddressFontSize", typeof(double), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region EmailAddressMargin

        private static readonly Thickness DefaultEmailAddressMargin = new Thickness(0, 0, 0, 0);

        [Bindable(true)]
        [Category("Email Address Font"), Localizability(LocalizationCategory.None)]
        public Thickness EmailAddressMargin
        {
            get => (Thickness)GetValue(EmailAddressMarginProperty);
            set => SetValue(EmailAddressMarginProperty, value);
        }
        public static readonly DependencyProperty EmailAddressMarginProperty =
            DependencyProperty.Register(
                "EmailAddressMargin", typeof(Thickness), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultEmailAddressMargin, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region ShowHightLight

        /// <summary>
        /// Off by default. Nothing in this class links it to HighLightBrush; both are only stored.
        /// </summary>
        private static readonly bool DefaultShowHighLight = false;

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public bool ShowHighLight
        {
            get => (bool)GetValue(ShowHighLightProperty);
            set => SetValue(ShowHighLightProperty, value);
        }
        public static readonly DependencyProperty ShowHighLightProperty =
            DependencyProperty.Register(
                "ShowHighLight", typeof(bool), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultShowHighLight, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region HighLightBrush

        /// <summary>
        /// Public, like the state brush defaults below, so other code can read or reuse this same
        /// orange brush instance.
        /// </summary>
        public static readonly Brush DefaultHighLightBrush = new SolidColorBrush(Colors.Orange);

        [Bindable(true)]
        [Category("Brush"), Localizability(LocalizationCategory.None)]
        public Brush HighLightBrush
        {
            get => (Brush)GetValue(HighLightBrushProperty);
            set => SetValue(HighLightBrushProperty, value);
        }
        public static readonly DependencyProperty HighLightBrushProperty =
            DependencyProperty.Register(
                "HighLightBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultHighLightBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region IsPrimaryAccount

        /// <summary>
        /// Unlike the flags above, IsPrimaryAccount has no designer Category.
        /// </summary>
        private static readonly bool DefaultIsPrimaryAccount = false;

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public bool IsPrimaryAccount
        {
            get => (bool)GetValue(IsPrimaryAccountProperty);
            set => SetValue(IsPrimaryAccountProperty, value);
        }
        /// <summary>
        /// This is the only property in the class registered with AffectsMeasure and AffectsArrange
        /// instead of AffectsRender. A change therefore schedules a new measure and arrange pass
        /// for the panel.
        /// </summary>
        public static readonly DependencyProperty IsPrimaryAccountProperty =
            DependencyProperty.Register(
                "IsPrimaryAccount", typeof(bool), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultIsPrimaryAccount,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        #endregion

        #region IsSelected

        private static readonly bool DefaultIsSelected = false;

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
        /// <summary>
        /// OnIsSelectedChanged is its change callback, and WPF invokes it only when the effective
        /// value actually changes. Setting IsSelected to true twice raises IsSelectedChanged once.
        /// A style trigger or binding that changes the value raises the event just as a direct set
        /// does.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(
                "IsSelected", typeof(bool), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultIsSelected,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnIsSelectedChanged));

        /// <summary>
        /// Static bridge from the property system to the instance. The cast of obj to
        /// UserProfilePanel holds because the callback is attached only to this class's metadata,
        /// so it runs only for instances of this class or its subclasses. For a change from false
        /// to true, the args built below carry OldValue false and NewValue true.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserProfilePanel userProp = (UserProfilePanel)obj;

            // Store the old and new values of the property in local variables
            bool oldValue = (bool)args.OldValue;
            bool newValue = (bool)args.NewValue;

            // Create a RoutedPropertyChangedEventArgs instance
            RoutedPropertyChangedEventArgs<bool> e = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue, IsSelectedChangedEvent);

            // Pass the routed event args to our CLR event
            userProp.OnIsSelectedChanged(e);
        }

        /// <summary>
        /// The instance overload has the same name as the static callback and is told apart only by
        /// its parameter type. RaiseEvent starts at this panel and bubbles the args up the element
        /// tree, so a containing element can handle selection changes of every panel inside it with
        /// one handler.
        /// </summary>
        private void OnIsSelectedChanged(RoutedPropertyChangedEventArgs<bool> args)
        {
            if (args != null)
            {
                // Raise this routed event
                base.RaiseEvent(args);
            }
        }

        /// <summary>
        /// A bubbling routed event whose handlers must match
        /// RoutedPropertyChangedEventHandler&lt;bool&gt;. It is declared after IsSelectedProperty
        /// but is read only inside the change callback. That callback can run only on an existing
        /// instance, after static initialization has finished, so the declaration order does not
        /// matter here.
        /// </summary>
        public static readonly RoutedEvent IsSelectedChangedEvent =
            EventManager.RegisterRoutedEvent("IsSelectedChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<bool>), typeof(UserProfilePanel));

        /// <summary>
        /// Adding or removing a handler goes straight to the element's routed-event handler store.
        /// Handlers attached through this event, in XAML or code, and those attached through
        /// AddHandler with IsSelectedChangedEvent therefore end up in the same list.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> IsSelectedChanged
        {
            add { AddHandler(IsSelectedChangedEvent, value); }
            remove { RemoveHandler(IsSelectedChangedEvent, value); }
        }
        #endregion

        #region Hover

        /// <summary>
        /// The hover brushes carry no Bindable or Category attributes, unlike the state brushes
        /// below, so designers list them outside the State Brush group. They can still be bound,
        /// because Bindable is advisory only.
        /// </summary>
        public static readonly Brush DefaultHoverBackgroundBrush = new SolidColorBrush(Colors.FloralWhite);

        public Brush HoverBackgroundBrush
        {
            get => (Brush)GetValue(HoverBackgroundBrushProperty);
            set => SetValue(HoverBackgroundBrushProperty, value);
        }

        public static readonly DependencyProperty HoverBackgroundBrushProperty =
            DependencyProperty.Register(
                "HoverBackgroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Dark gray by default, the same color as the inactive foreground default but a separate
        /// brush object.
        /// </summary>
        public static readonly Brush DefaultHoverForegroundBrush = new SolidColorBrush(Colors.DarkGray);

        public Brush HoverForegroundBrush
        {
            get => (Brush)GetValue(HoverForegroundBrushProperty);
            set => SetValue(HoverForegroundBrushProperty, value);
        }

        public static readonly DependencyProperty HoverForegroundBrushProperty =
            DependencyProperty.Register(
                "HoverForegroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultHoverForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region Inactive
        /// <summary>
        /// Inactive defaults are a white background with a dark gray foreground.
        /// </summary>
        public static readonly Brush DefaultInactiveBackgroundBrush = new SolidColorBrush(Colors.White);

        [Bindable(true)]
        [Category("State Brush"), Localizability(LocalizationCategory.None)]
        public Brush InactiveBackgroundBrush
        {
            get => (Brush)GetValue(InactiveBackgroundBrushProperty);
            set => SetValue(InactiveBackgroundBrushProperty, value);
        }
        public static readonly DependencyProperty InactiveBackgroundBrushProperty =
            DependencyProperty.Register(
                "InactiveBackgroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultInactiveBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly Brush DefaultInactiveForegroundBrush = new SolidColorBrush(Colors.DarkGray);

        [Bindable(true)]
        [Category("State Brush"), Localizability(LocalizationCategory.None)]
        public Brush InactiveForegroundBrush
        {
            get => (Brush)GetValue(InactiveForegroundBrushProperty);
            set => SetValue(InactiveForegroundBrushProperty, value);
        }
        public static readonly DependencyProperty InactiveForegroundBrushProperty =
            DependencyProperty.Register(
                "InactiveForegroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultInactiveForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region Active

        /// <summary>
        /// With the defaults, the hover and active backgrounds are both FloralWhite. They differ
        /// only in foreground: Black for active and DarkGray for hover.
        /// </summary>
        public static readonly Brush DefaultActiveBackgroundBrush = new SolidColorBrush(Colors.FloralWhite);

        [Bindable(true)]
        [Category("State Brush"), Localizability(LocalizationCategory.None)]
        public Brush ActiveBackgroundBrush
        {
            get => (Brush)GetValue(ActiveBackgroundBrushProperty);
            set => SetValue(ActiveBackgroundBrushProperty, value);
        }
        public static readonly DependencyProperty ActiveBackgroundBrushProperty =
            DependencyProperty.Register(
                "ActiveBackgroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultActiveBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly Brush DefaultActiveForegroundBrush = new SolidColorBrush(Colors.Black);

        [Bindable(true)]
        [Category("State Brush"), Localizability(LocalizationCategory.None)]
        public Brush ActiveForegroundBrush
        {
            get => (Brush)GetValue(ActiveForegroundBrushProperty);
            set => SetValue(ActiveForegroundBrushProperty, value);
        }
        public static readonly DependencyProperty ActiveForegroundBrushProperty =
            DependencyProperty.Register(
                "ActiveForegroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultActiveForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region Disable
        /// <summary>
        /// Nothing in this class chooses between the hover, inactive, active and disabled brush
        /// pairs; it only stores them. The states a template can switch on are inherited ones such
        /// as IsEnabled and IsMouseOver, plus IsSelected declared here.
        /// </summary>
        public static readonly Brush DefaultDisableBackgroundBrush = new SolidColorBrush(Colors.WhiteSmoke);

        [Bindable(true)]
        [Category("State Brush"), Localizability(LocalizationCategory.None)]
        public Brush DisableBackgroundBrush
        {
            get => (Brush)GetValue(DisableBackgroundBrushProperty);
            set => SetValue(DisableBackgroundBrushProperty, value);
        }
        public static readonly DependencyProperty DisableBackgroundBrushProperty =
            DependencyProperty.Register(
                "DisableBackgroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDisableBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Light gray foreground on a WhiteSmoke background by default. This is the last of the
        /// four state brush pairs and is registered in the same way as the others.
        /// </summary>
        public static readonly Brush DefaultDisableForegroundBrush = new SolidColorBrush(Colors.LightGray);

        [Bindable(true)]
        [Category("State Brush"), Localizability(LocalizationCategory.None)]
        public Brush DisableForegroundBrush
        {
            get => (Brush)GetValue(DisableForegroundBrushProperty);
            set => SetValue(DisableForegroundBrushProperty, value);
        }
        public static readonly DependencyProperty DisableForegroundBrushProperty =
            DependencyProperty.Register(
                "DisableForegroundBrush", typeof(Brush), typeof(UserProfilePanel),
                new FrameworkPropertyMetadata(DefaultDisableForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Automation.Provider;
using System.Windows.Automation;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// The template is expected to supply both buttons under these names. Either one may be
    /// missing, and then its field stays null.
    /// </summary>
    [TemplatePart(Name = OptionsButtonPartName, Type = typeof(ImageButton))]
    [TemplatePart(Name = SearchButtonPartName, Type = typeof(ImageButton))]
    [StyleTypedProperty(Property = OptionsButtonStyleName, StyleTargetType = typeof(ImageButton))]
    [StyleTypedProperty(Property = ExecuteButtonStyleName, StyleTargetType = typeof(ImageButton))]
    public class SearchControl : AutoCompleteTextBox
    {
        /// <summary>
        /// These names must match the x:Name values used in the control template.
        /// </summary>
        internal const string OptionsButtonPartName = "PART_OptionsButton";
        internal const string SearchButtonPartName = "PART_SearchButton";

        /// <summary>
        /// Each style name is also the registered dependency property name, so the
        /// StyleTypedProperty attributes and the registrations stay in step. Renaming a constant
        /// renames both.
        /// </summary>
        internal const string OptionsButtonStyleName = "OptionsButtonStyle";
        internal const string ExecuteButtonStyleName = "ExecuteButtonStyle";

        /// <summary>
        /// Holds a reference to the options button element
        /// </summary>
        internal ImageButton OptionsButtonPart;

        /// <summary>
        /// Holds a reference to the search button element
        /// </summary>
        internal ImageButton SearchButtonPart;

        #region Dependency Properties

        /// <summary>
        /// Identifies the SearchControl.OptionsButtonStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty OptionsButtonStyleProperty =
            DependencyProperty.Register(OptionsButtonStyleName, typeof(Style), typeof(SearchControl),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null,
            (CoerceValueCallback)null));

        /// <summary>
        /// Identifies the SearchControl.ExecuteButtonStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty ExecuteButtonStyleProperty =
            DependencyProperty.Register(ExecuteButtonStyleName, typeof(Style), typeof(SearchControl),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null,
            (CoerceValueCallback)null));

        /// <summary>
        /// Identifies the SearchControl.ToggleOptionsCommand dependency property.
        /// </summary>
        public static readonly DependencyProperty ToggleOptionsCommandProperty =
            DependencyProperty.Register("ToggleOptionsCommand", typeof(ICommand), typeof(SearchControl),
            new FrameworkPropertyMetadata(null, (PropertyChangedCallback)null));

        #endregion Dependency Properties

        static SearchControl()
        {
            // Makes WPF look up the default theme style keyed by this type instead of the base
            // text box style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchControl), new FrameworkPropertyMetadata(typeof(SearchControl)));
            _dType = DependencyObjectType.FromSystemType(typeof(SearchControl));
        }

        #region runtime functionality
        /// <summary>
        /// Called after the template is applied
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // "as" yields null when a part is absent or of another type, so every use of these
            // fields checks for null.
            OptionsButtonPart = GetTemplateChild(OptionsButtonPartName) as ImageButton;
            SearchButtonPart = GetTemplateChild(SearchButtonPartName) as ImageButton;
        }

        /// <summary>
        /// Returns a peer that adds the two buttons to the automation tree and exposes the value
        /// and expand/collapse patterns.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SearchControlAutomationPeer(this);
        }
        #endregion runtime functionality

        #region Public Properties


        /// <summary>
        /// Gets or sets a Style that is applied to the options button
        /// </summary>
        [Bindable(true), Category("Content"), Localizability(LocalizationCategory.Label)]
        public Style OptionsButtonStyle
        {
            get { return (Style)GetValue(OptionsButtonStyleProperty); }
            set { SetValue(OptionsButtonStyleProperty, value); }
        }


        /// <summary>
        /// Gets or sets a Style that is applied to the search button
        /// </summary>
        [Bindable(true), Category("Content"), Localizability(LocalizationCategory.Label)]
        public Style ExecuteButtonStyle
        {
            get { return (Style)GetValue(ExecuteButtonStyleProperty); }
            set { SetValue(ExecuteButtonStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that toggles the display of the options.
        /// </summary>
        [Bindable(true), Category("Action"), Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand ToggleOptionsCommand
        {
            get { return (ICommand)GetValue(ToggleOptionsCommandProperty); }
            set { SetValue(ToggleOptionsCommandProperty, value); }
        }

        #endregion public properties

        /// <summary>
        /// Gets a value indicating whether this element has the keyboard focus.
        /// </summary>
        /// <returns>true if the element has the keyboard input; otherwise, false. </returns>
        protected override bool HasEffectiveKeyboardFocus
        {
            get
            {
                // Focus inside either button still counts as focus on the control, so moving from
                // the text box to a button does not look like leaving it. The parts are null until
                // the template is applied, hence the checks.
                bool result = base.HasEffectiveKeyboardFocus;
                if (OptionsButtonPart != null)
                {
                    result |= OptionsButtonPart.IsKeyboardFocusWithin;
                }
                if (SearchButtonPart != null)
                {
                    result |= SearchButtonPart.IsKeyboardFocusWithin;
                }
                return result;
            }
        }
    }
}

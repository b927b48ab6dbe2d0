using System;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Provide a state management extension for <see cref="VisualStateManager"/>.
    /// <para>
    /// For some odd reason as this is an attached property, calling <see cref="VisualStateManager.GoToState(FrameworkElement, string, bool)"/> with a control named 'control',
    /// Intellisense gives the following error us an code-behind example:
    ///     'Error   CS0117    'VisualStateManager' does not contain a definition for 'Set''
    /// </para>
    /// To resolve this you can simply bind as per the class and a call within xaml like so: 
    /// <code>
    ///    <TextBox hw:VisualStateManagerExtension.State="MyState">
    ///        <TextBox.Style>
    ///            <Style TargetType="{x:Type TextBox}">
    ///                <Style.Triggers>
    ///                    <Trigger Property="hw:VisualStateManagerExtension.State" Value="MyState">
    ///                        <Setter Property="ToolTip"
    ///                                Value="Some text only appears when the visual state is changing to ChangedState0" />
    ///                    </Trigger>
    ///                </Style.Triggers>
    ///           </Style>
    ///       </TextBox.Style>
    ///   </TextBox>
    /// </code>
    /// </summary>
    /// <example>
    /// For code-behind example see: https://stackoverflow.com/questions/3401003/how-to-use-visualstatemanager-in-code-behind/34548829#34548829.
    /// <para>
    /// For binding example see: https://stackoverflow.com/questions/35933389/how-to-set-visual-state-via-mvvm/36003361#36003361
    /// </para>
    /// </example>
    /// <seealso cref="VisualStateManager"/>
    /// <seealso cref="FrameworkPropertyMetadata"/>
    public class VisualStateManagerExtension
    {
        /// <summary>
        /// The state property
        /// </summary>
        /// <value>
        /// The state property.
        /// </value>
        /// <seealso cref="Evrania.Services.Outlook.UI.Controls.VisualStateManagerExtension"/>
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.RegisterAttached(
                "State", 
                typeof(string), 
                typeof(VisualStateManagerExtension), 
                new FrameworkPropertyMetadata(OnStateChanged));

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        /// <seealso cref="Evrania.Services.Outlook.UI.Controls.VisualStateManagerExtension"/>
        public static string GetState(DependencyObject target) => target?.GetValue(StateProperty) as string;

        /// <summary>
        /// Sets the state.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="value">The value.</param>
        /// <seealso cref="Evrania.Services.Outlook.UI.Controls.VisualStateManagerExtension"/>
        public static void SetState(DependencyObject target, string value) => target?.SetValue(StateProperty, value);

        /// <summary>
        /// Called when [state changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        /// <seealso cref="Evrania.Services.Outlook.UI.Controls.VisualStateManagerExtension"/>
        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the property, or setting it to null, leaves the element in its current
            // visual state. Setting the same value again raises no change callback, so a state
            // cannot be replayed by assigning it twice.
            if (d == null || e.NewValue == null) return;
            // GoToElementState reads the VisualStateGroups declared on the element itself, so it
            // also works on a template root or a plain element, not only on a Control. The cast
            // throws when the property is attached to something that is not a FrameworkElement. An
            // unknown state name is ignored. The last argument runs the group's transitions.
            VisualStateManager.GoToElementState((FrameworkElement)d, e.NewValue.ToString(), true);
        }
    }
}

/*
 * Exposes an AutoCompleteTextBox to UI Automation as a Group element that provides the Value and
 * ExpandCollapse patterns itself. Value reads the text of the inner text box and writes the
 * owner's ContentControl.ContentProperty. Expand and collapse write the owner's IsPopupOpen
 * property. The two internal Raise methods turn a change of value or popup state into the matching
 * automation property-changed event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// The peer implements both provider interfaces itself, so GetPattern hands out this instance
    /// rather than separate provider objects.
    /// </summary>
    public class AutoCompleteTextBoxAutomationPeer : FrameworkElementAutomationPeer, IValueProvider, IExpandCollapseProvider
    {
        public AutoCompleteTextBoxAutomationPeer(AutoCompleteTextBox owner)
            : base(owner)
        {
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Group;
        }

        protected override String GetClassNameCore()
        {
            return "AutoCompleteTextBox";
        }

        /// <summary>
        /// Value is offered only while the template's TextBoxPart exists, because
        /// IValueProvider.Value reads its Text. ExpandCollapse is offered unconditionally, and any
        /// other pattern is answered by the base peer.
        /// </summary>
        public override Object GetPattern(PatternInterface pattern)
        {
            Object returnValue = null;

            if (pattern == PatternInterface.Value)
            {
                AutoCompleteTextBox owner = (AutoCompleteTextBox)Owner;

                if (owner.TextBoxPart != null)
                {
                    returnValue = this;
                }
            }
            else if (pattern == PatternInterface.ExpandCollapse)
            {
                returnValue = this;
            }
            else
            {
                returnValue = base.GetPattern(pattern);
            }

            return returnValue;
        }


        /// <summary>
        /// Each part that is found is inserted at index 0, so the final order is popup, reset
        /// button, text box, then whatever the base peer returned. A part that is absent or yields
        /// no peer is skipped. A list is created only when the base returned null and some part has
        /// a peer, so null can still be returned.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> childrenCore = base.GetChildrenCore();
            AutoCompleteTextBox owner = (AutoCompleteTextBox)this.Owner;

            TextBox textBoxPart = owner.TextBoxPart;
            if (textBoxPart != null)
            {
                AutomationPeer peerForElement = CreatePeerForElement(textBoxPart);
                if (peerForElement != null)
                {
                    if (childrenCore == null)
                        childrenCore = new List<AutomationPeer>();

                    childrenCore.Insert(0, peerForElement);
                }
            }

            ImageButton resetButtonPart = owner.ResetButtonPart;
            if (resetButtonPart != null)
            {
                var peerForElement = CreatePeerForElement(resetButtonPart);
                if (peerForElement != null)
                {
                    if (childrenCore == null)
                        childrenCore = new List<AutomationPeer>();

                    childrenCore.Insert(0, peerForElement);
                }
            }

            Popup popupPart = owner.PopupPart;
            if (popupPart != null)
            {
                AutomationPeer peerForElement = CreatePeerForElement(popupPart);
                if (peerForElement != null)
                {
                    if (childrenCore == null)
                        childrenCore = new List<AutomationPeer>();

                    childrenCore.Insert(0, peerForElement);
                }
            }

            return childrenCore;
        }

        /// <summary>
        /// Focus counts as set when the owner takes it, or else when the inner text box already
        /// holds keyboard focus. A non-focusable owner, or neither of those cases, raises
        /// InvalidOperationException.
        /// </summary>
        protected override void SetFocusCore()
        {
            AutoCompleteTextBox owner = (AutoCompleteTextBox)Owner;

            if (owner.Focusable)
            {
                bool focused = owner.Focus();

                if (!focused)
                {
                    TextBox tb = owner.TextBoxPart;
                    if (tb == null || !tb.IsKeyboardFocused)
                    {
                        throw new InvalidOperationException("SetFocusFailed");
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("SetFocusFailed");
            }
        }

        #region IValueProvider interface

        /// <summary>
        /// Null raises ArgumentNullException and a disabled owner raises
        /// ElementNotEnabledException, both before anything is written. SetCurrentValue changes the
        /// effective value without removing a binding on the property.
        /// </summary>
        void IValueProvider.SetValue(string val)
        {
            if (val == null)
            {
                throw new ArgumentNullException("val");
            }

            AutoCompleteTextBox owner = (AutoCompleteTextBox)Owner;
            if (!owner.IsEnabled)
            {
                throw new ElementNotEnabledException();
            }

            owner.SetCurrentValue(ContentControl.ContentProperty, val);
        }

        string IValueProvider.Value
        {
            get
            {
                // Reads TextBoxPart without a null check; GetPattern hands out this provider only
                // when that part exists.
                return ((AutoCompleteTextBox)Owner).TextBoxPart.Text;
            }
        }

        /// <summary>
        /// Read-only exactly when the owner is disabled, which is the same condition under which
        /// SetValue throws.
        /// </summary>
        bool IValueProvider.IsReadOnly
        {
            get
            {
                AutoCompleteTextBox owner = (AutoCompleteTextBox)Owner;

                return !owner.IsEnabled;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal protected void RaiseValuePropertyChangedEvent(string oldValue, string newValue)
        {
            // Strings are compared by value, so an unchanged value raises no event; null to empty
            // still counts as a change.
            if (oldValue != newValue)
            {
                RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
            }
        }


        #endregion

        #region IExpandCollapseProvider interface

        /// <summary>
        /// IsEnabled here is the peer's own check. SetCurrentValue opens the popup without dropping
        /// a binding on IsPopupOpen.
        /// </summary>
        void IExpandCollapseProvider.Expand()
        {
            if (!IsEnabled())
            {
                throw new ElementNotEnabledException();
            }

            AutoCompleteTextBox owner = (AutoCompleteTextBox)Owner;
            owner.SetCurrentValue(AutoCompleteTextBox.IsPopupOpenProperty, true);
        }

        /// <summary>
        /// Same as Expand, but writes false.
        /// </summary>
        void IExpandCollapseProvider.Collapse()
        {
            if (!IsEnabled())
            {
                throw new ElementNotEnabledException();
            }

            AutoCompleteTextBox owner = (AutoCompleteTextBox)Owner;
            owner.SetCurrentValue(AutoCompleteTextBox.IsPopupOpenProperty, false);
        }

        ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
        {
            get
            {
                AutoCompleteTextBox owner = (AutoCompleteTextBox)Owner;

                if (!owner.IsPopupOpen)
                    return ExpandCollapseState.Collapsed;

                return ExpandCollapseState.Expanded;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal protected void RaiseExpandCollapseAutomationEvent(bool oldValue, bool newValue)
        {
            // Unlike the value event, this is raised even when old and new are equal; true maps to
            // Expanded and false to Collapsed.
            RaisePropertyChangedEvent(ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, oldValue ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed, newValue ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed);
        }

        #endregion
    }
}

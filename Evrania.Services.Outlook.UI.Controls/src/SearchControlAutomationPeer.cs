/*
 * Describes a SearchControl to UI Automation as a group control that supports the value and
 * expand/collapse patterns. Its children are the options and search buttons placed ahead of the
 * children reported by the base peer. The button references come from the owner's template parts,
 * so before the template is applied they are null and only the base children appear. The value
 * pattern reads the text of the template's text box and writes the owner's Content property.
 * Expand and collapse map onto the owner's IsPopupOpen property.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Controls
{
    public class SearchControlAutomationPeer :
        AutoCompleteTextBoxAutomationPeer, IValueProvider, IExpandCollapseProvider
    {
        public SearchControlAutomationPeer(SearchControl owner)
            : base(owner)
        {
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Group;
        }

        protected override string GetClassNameCore()
        {
            return "SearchControl";
        }

        /// <summary>
        /// Both buttons are inserted at index 0, so the search button ends up first, then the
        /// options button. For example, a base list of [text box] becomes [search, options, text
        /// box].
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> children = base.GetChildrenCore();
            SearchControl owner = (SearchControl)Owner;
            ImageButton optionsButton = owner.OptionsButtonPart;
            if (optionsButton != null)
            {
                AutomationPeer optionsButtonAutomationPeer = UIElementAutomationPeer.CreatePeerForElement(optionsButton);
                if (optionsButtonAutomationPeer != null)
                {
                    // The base may return null when it has no children, so a list is created on
                    // demand.
                    if (children == null)
                        children = new List<AutomationPeer>();
                    children.Insert(0, optionsButtonAutomationPeer);
                }
            }

            ImageButton searchButton = owner.SearchButtonPart;
            if (searchButton != null)
            {
                AutomationPeer searchButtonAutomationPeer = UIElementAutomationPeer.CreatePeerForElement(searchButton);
                if (searchButtonAutomationPeer != null)
                {
                    if (children == null)
                        children = new List<AutomationPeer>();
                    children.Insert(0, searchButtonAutomationPeer);
                }
            }
            return children;
        }


        // Method to support the IValueProvider interface.  Used to assign the content of the control.
        void IValueProvider.SetValue(string val)
        {
            // The null check runs before the enabled check, so a null argument throws
            // ArgumentNullException even on a disabled control.
            if (val == null)
                throw new System.ArgumentNullException("val");

            SearchControl owner = (SearchControl)Owner;

            if (!owner.IsEnabled)
                throw new ElementNotEnabledException();

            // SetCurrentValue changes the value without replacing a binding or style setter on
            // Content.
            owner.SetCurrentValue(ContentControl.ContentProperty, val);
        }

        // Method or property to support the IValueProvider interface.  Used to return the text of the search box.
        string IValueProvider.Value
        {
            get
            {
                SearchControl owner = (SearchControl)Owner;

                // Reads the live text of the template's text box directly, not the Content
                // property that SetValue writes.
                return owner.TextBoxPart.Text;
            }
        }

        // Method or property to support the IValueProvider interface.  Used to return the indicator of whether the value of the control can be set by the user.
        bool IValueProvider.IsReadOnly
        {
            get
            {
                SearchControl owner = (SearchControl)Owner;

                // read-only when the parent control is disabled
                return !owner.IsEnabled;
            }
        }

        // Method to support IExpandCollapseProvider.Expand().
        void IExpandCollapseProvider.Expand()
        {
            // IsEnabled() reflects the owner's enabled state, and a disabled control rejects both
            // expanding and collapsing.
            if (!IsEnabled())
                throw new ElementNotEnabledException();

            SearchControl owner = (SearchControl)Owner;
            // SetCurrentValue opens the popup while leaving any binding on IsPopupOpen in place.
            owner.SetCurrentValue(AutoCompleteTextBox.IsPopupOpenProperty, true);
        }

        // Method to support IExpandCollapseProvider.Collapse().
        void IExpandCollapseProvider.Collapse()
        {
            if (!IsEnabled())
                throw new ElementNotEnabledException();

            SearchControl owner = (SearchControl)Owner;
            owner.SetCurrentValue(AutoCompleteTextBox.IsPopupOpenProperty, false);
        }

        // Property to support the IExpandCollapseProvider interface.
        ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
        {
            get
            {
                SearchControl owner = (SearchControl)Owner;
                // Only two states are ever reported, because the popup flag is a plain true or
                // false.
                if (!owner.IsPopupOpen)
                    return ExpandCollapseState.Collapsed;
                else
                    return ExpandCollapseState.Expanded;
            }
        }
    }
}

// Stand-in for Telerik's list controls (Telerik.WinControls.UI): RadListDataItem, RadListControl (a WinForms
// ListBox) and RadDropDownList (a WinForms ComboBox in drop-down-list style), with the typed Items,
// SelectedItem(s), SelectedIndex and FindItemExact that 029 MainForm uses.
namespace Telerik.WinControls.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// One entry of a list: shown by its Text, carrying a Value and a Tag.
    /// </summary>
    public class RadListDataItem
    {
        public RadListDataItem(string text)
        {
            Text = text;
        }

        public RadListDataItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }

        public object Value { get; set; }

        public object Tag { get; set; }

        internal IRadListOwner Owner { get; set; }

        /// <summary>
        /// Whether the item is selected in the list that holds it.
        /// </summary>
        public bool Selected
        {
            get { return Owner != null && Owner.IsSelected(this); }
            set
            {
                if (Owner != null)
                {
                    Owner.SetSelected(this, value);
                }
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    internal interface IRadListOwner
    {
        bool IsSelected(RadListDataItem item);

        void SetSelected(RadListDataItem item, bool selected);
    }

    /// <summary>
    /// The items of a list control, typed; kept in the control's own item list.
    /// </summary>
    public class RadListDataItemCollection : IEnumerable<RadListDataItem>
    {
        private readonly IList _items;
        private readonly IRadListOwner _owner;

        internal RadListDataItemCollection(IList items, IRadListOwner owner)
        {
            _items = items;
            _owner = owner;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public RadListDataItem this[int index]
        {
            get { return (RadListDataItem)_items[index]; }
        }

        public void Add(RadListDataItem item)
        {
            item.Owner = _owner;
            _items.Add(item);
        }

        public void AddRange(IEnumerable<RadListDataItem> items)
        {
            foreach (RadListDataItem item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Adds one item per text.
        /// </summary>
        public void AddRange(IEnumerable<string> texts)
        {
            AddRange(texts.Select(text => new RadListDataItem(text)));
        }

        public bool Remove(RadListDataItem item)
        {
            if (!_items.Contains(item))
            {
                return false;
            }
            _items.Remove(item);
            item.Owner = null;
            return true;
        }

        public void Clear()
        {
            foreach (RadListDataItem item in this)
            {
                item.Owner = null;
            }
            _items.Clear();
        }

        public int IndexOf(RadListDataItem item)
        {
            return _items.IndexOf(item);
        }

        /// <summary>
        /// The first item whose Text is the given text, or null.
        /// </summary>
        internal RadListDataItem FindExact(string text, bool caseSensitive)
        {
            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            return this.FirstOrDefault(item => string.Equals(item.Text, text, comparison));
        }

        public IEnumerator<RadListDataItem> GetEnumerator()
        {
            return _items.Cast<RadListDataItem>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class RadListControl : ListBox, ISupportInitialize, IRadListOwner
    {
        public RadListControl()
        {
            Items = new RadListDataItemCollection(base.Items, this);
        }

        public new RadListDataItemCollection Items { get; private set; }

        /// <summary>
        /// Setting null clears the selection.
        /// </summary>
        public new RadListDataItem SelectedItem
        {
            get { return base.SelectedItem as RadListDataItem; }
            set
            {
                if (value == null)
                {
                    ClearSelected();
                    return;
                }
                SelectedIndex = Items.IndexOf(value);
            }
        }

        public new ReadOnlyCollection<RadListDataItem> SelectedItems
        {
            get { return base.SelectedItems.Cast<RadListDataItem>().ToList().AsReadOnly(); }
        }

        public RadListDataItem FindItemExact(string text, bool caseSensitive)
        {
            return Items.FindExact(text, caseSensitive);
        }

        bool IRadListOwner.IsSelected(RadListDataItem item)
        {
            int index = Items.IndexOf(item);
            return index >= 0 && GetSelected(index);
        }

        void IRadListOwner.SetSelected(RadListDataItem item, bool selected)
        {
            int index = Items.IndexOf(item);
            if (index >= 0)
            {
                SetSelected(index, selected);
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RadDropDownList : ComboBox, ISupportInitialize, IRadListOwner
    {
        public RadDropDownList()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items = new RadListDataItemCollection(base.Items, this);
        }

        public new RadListDataItemCollection Items { get; private set; }

        /// <summary>
        /// Setting null (or an item not in the list) leaves nothing selected.
        /// </summary>
        public new RadListDataItem SelectedItem
        {
            get { return base.SelectedItem as RadListDataItem; }
            set { SelectedIndex = value == null ? -1 : Items.IndexOf(value); }
        }

        public RadListDataItem FindItemExact(string text, bool caseSensitive)
        {
            return Items.FindExact(text, caseSensitive);
        }

        bool IRadListOwner.IsSelected(RadListDataItem item)
        {
            return SelectedItem == item;
        }

        void IRadListOwner.SetSelected(RadListDataItem item, bool selected)
        {
            if (selected)
            {
                SelectedItem = item;
            }
            else if (SelectedItem == item)
            {
                SelectedItem = null;
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}

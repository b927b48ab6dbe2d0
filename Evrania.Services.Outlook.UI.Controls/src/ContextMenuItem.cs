using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// One entry of the context menu a <see cref="NavigationControlItem"/> shows from its ContextMenuItems.
    /// The title can change while the menu exists (a favourite toggles), so changes are notified.
    /// </summary>
    public class ContextMenuItem : INotifyPropertyChanged
    {
        private ContextMenuItemNames _id;
        private string _title;
        private Visibility _visibility;
        private ICommand _command;

        public event PropertyChangedEventHandler PropertyChanged;

        public ContextMenuItemNames Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set { SetProperty(ref _visibility, value); }
        }

        public ICommand Command
        {
            get { return _command; }
            set { SetProperty(ref _command, value); }
        }

        private void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * A Freezable holding one object in its Data dependency property, so bindings can target it;
 * CreateInstanceCore returns a new BindingProxy, as Freezable cloning requires.
 */
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public class BindingProxy : Freezable
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object),
                typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}

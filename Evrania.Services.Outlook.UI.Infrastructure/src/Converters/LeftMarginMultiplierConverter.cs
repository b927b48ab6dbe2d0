/*
 * Computes a left indent that grows with a tree view item's depth, for a one-way binding whose
 * source is the TreeViewItem itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class LeftMarginMultiplierConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Indent per level, set in XAML; while it is zero, every margin is zero.
        /// </summary>
        public double Length { get; set; }

        public LeftMarginMultiplierConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var treeViewItem = value as TreeViewItem;

            if (treeViewItem == null)
            {
                return new Thickness(0);
            }

            // Depth comes from the GetDepth extension plus one, so with Length 16 an item of depth
            // 0 gets 16 and depth 2 gets 48.
            return new Thickness(Length * (treeViewItem.GetDepth() + 1), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

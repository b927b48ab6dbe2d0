/*
 * Chooses a command bar template for a message container from a category attached to the container
 * element, not from the bound item. The category lives in an attached dependency property set from
 * XAML. Each change runs a callback that re-assigns the ContentPresenter's template selector,
 * which makes WPF call SelectTemplate again and read the new category. The template properties are
 * plain settable properties filled in from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.DataTemplateSelector
{
	public class MessageContainerCommandbarTemplateSelector : System.Windows.Controls.DataTemplateSelector
	{
		#region Dependency Properties

		// We need to use these dependency properties in Xaml, otherwise our DataTemplateSelector won't update on browsing.
		public static readonly DependencyProperty DataContainerCategoryProperty = DependencyProperty.RegisterAttached("DataContainerCategory",
			typeof(DataContainerCategoryNames), typeof(MessageContainerCommandbarTemplateSelector), new FrameworkPropertyMetadata(DataContainerCategoryCallback));

		/// <summary>
		/// Runs on every category change; the sender must be a ContentPresenter or the cast throws.
		/// </summary>
		static void DataContainerCategoryCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			ContentPresenter contentPresenter = (ContentPresenter)sender;
			var selector = contentPresenter.ContentTemplateSelector;

			// Clearing and then restoring the same selector forces template selection to run
			// again; assigning the same instance alone is no property change, so the old template
			// would stay.
			contentPresenter.ContentTemplateSelector = null;
			contentPresenter.ContentTemplateSelector = selector;
		}

		public static DataContainerCategoryNames GetDataContainerCategory(DependencyObject depObj)
		{
			return (DataContainerCategoryNames)depObj.GetValue(DataContainerCategoryProperty);
		}

		public static void SetDataContainerCategory(DependencyObject depObj, DataContainerCategoryNames value)
		{
			depObj.SetValue(DataContainerCategoryProperty, value);
		}

		#endregion Dependency Properties

		public DataTemplate MessageCommandbarTemplate { get; set; }
		public DataTemplate BouncedMessageCommandbarTemplate { get; set; }
		public DataTemplate RejectedMessageCommandbarTemplate { get; set; }
		public DataTemplate LfsSentCommandbarTemplate { get; set; }
		public DataTemplate LfsQueuedCommandbarTemplate { get; set; }
		public DataTemplate LfsCancelledCommandbarTemplate { get; set; }
		public DataTemplate ManagedSenderCommandbarTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// The metadata gives no default, so an unset category reads as the enum's zero value.
			var dataContainerCategory = GetDataContainerCategory(container);

			switch (dataContainerCategory)
			{
			case DataContainerCategoryNames.LfsSentItems:
				return LfsSentCommandbarTemplate;
			case DataContainerCategoryNames.LfsQueueItems:
				return LfsQueuedCommandbarTemplate;
			case DataContainerCategoryNames.LfsCancelledItems:
				return LfsCancelledCommandbarTemplate;
			case DataContainerCategoryNames.Bounced:
				return BouncedMessageCommandbarTemplate;
			case DataContainerCategoryNames.Rejected:
				return RejectedMessageCommandbarTemplate;
			// All four managed-sender categories share one template; any category not listed falls
			// through to the plain message template.
			case DataContainerCategoryNames.ManagedSendersBlocked:
			case DataContainerCategoryNames.ManagedSendersPermitted:
			case DataContainerCategoryNames.ManagedSendersAutoPermitted:
			case DataContainerCategoryNames.ManagedSendersTrusted:
				return ManagedSenderCommandbarTemplate;
			default:
				return MessageCommandbarTemplate;
			}
		}
	}
}

/*
 * Chooses how a message container's items are laid out from two attached values on the container:
 * the reading pane position and the data category. Both attached properties use the same callback
 * pattern, re-assigning the ContentPresenter's selector so WPF reruns SelectTemplate whenever
 * either value changes. Managed-sender categories get their own template whatever the pane. The
 * three Lfs categories and every other category pick a grid template when the position is not None
 * and the list template when it is None.
 */
using System.Windows;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.DataTemplateSelector
{
    public class MessageContainerListTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        #region Dependency Properties

        // We need to use these dependency properties in Xaml, otherwise our DataTemplateSelector won't update on browsing.
        public static readonly DependencyProperty ReadingPanePositionProperty = DependencyProperty.RegisterAttached("ReadingPanePosition", typeof(PanePositionNames),
	        typeof(MessageContainerListTemplateSelector), new FrameworkPropertyMetadata(PanePositionNames.None, ReadingPanePositionCallback));

        static void ReadingPanePositionCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ContentPresenter contentPresenter = (ContentPresenter)sender;
            var selector = contentPresenter.ContentTemplateSelector;

            // Setting null and then the same selector again makes WPF reselect the template;
            // setting the same instance alone would not count as a change.
            contentPresenter.ContentTemplateSelector = null;
            contentPresenter.ContentTemplateSelector = selector;
        }

        public static PanePositionNames GetReadingPanePosition(DependencyObject obj)
        {
            return (PanePositionNames)obj.GetValue(ReadingPanePositionProperty);
        }

        /// <summary>
        /// Takes a double and casts it through int, so a fractional value is truncated toward zero;
        /// for example 1.7 is stored as the enum value 1.
        /// </summary>
        public static void SetReadingPanePosition(DependencyObject obj, double value)
        {
            obj.SetValue(ReadingPanePositionProperty, (PanePositionNames)(int)value);
        }

        /// <summary>
        /// No default is given here, so an unset category reads as the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty DataContainerCategoryProperty =
            DependencyProperty.RegisterAttached("DataContainerCategory", typeof(DataContainerCategoryNames), typeof(MessageContainerListTemplateSelector),
                new FrameworkPropertyMetadata(DataContainerCategoryCallback));

        static void DataContainerCategoryCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
	        var contentPresenter = (ContentPresenter) sender;
	        var selector = contentPresenter.ContentTemplateSelector;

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

        public DataTemplate MessageListTemplate { get; set; }
        public DataTemplate MessageGridTemplate { get; set; }
		public DataTemplate LfsSentItemsGridTemplate { get; set; }
		public DataTemplate LfsQueuedItemsGridTemplate { get; set; }
		public DataTemplate LfsCancelledItemsGridTemplate { get; set; }
		public DataTemplate ManagedSenderTemplate { get; set; }

		/// <summary>
		/// For example, LfsQueueItems with any position other than None returns
		/// LfsQueuedItemsGridTemplate, but with None returns MessageListTemplate; a category
		/// outside the switch with None also gives MessageListTemplate.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
	        var paneCfg = GetReadingPanePosition(container);
	        var paneCtg = GetDataContainerCategory(container);

			switch (paneCtg)
			{
				case DataContainerCategoryNames.ManagedSendersBlocked:
				case DataContainerCategoryNames.ManagedSendersPermitted:
				case DataContainerCategoryNames.ManagedSendersAutoPermitted:
				case DataContainerCategoryNames.ManagedSendersTrusted:
					return ManagedSenderTemplate;
				case DataContainerCategoryNames.LfsSentItems:
					return paneCfg != PanePositionNames.None ? LfsSentItemsGridTemplate : MessageListTemplate;
				case DataContainerCategoryNames.LfsQueueItems:
					return paneCfg != PanePositionNames.None ? LfsQueuedItemsGridTemplate : MessageListTemplate;
				case DataContainerCategoryNames.LfsCancelledItems:
					return paneCfg != PanePositionNames.None ? LfsCancelledItemsGridTemplate : MessageListTemplate;
			}

			// Reached for every category the switch does not return from.
			return paneCfg != PanePositionNames.None ? MessageGridTemplate : MessageListTemplate;
		}
    }
}

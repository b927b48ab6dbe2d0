/*
 * Draws a styled text watermark over another element. The adorner's only visual child is a canvas
 * that takes its visibility, height and width from the adorned element through bindings. The
 * canvas holds a TextBlock with the given text and style. Layout sizes the canvas and then the
 * text block, so the watermark follows the element's rendered size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    public sealed class WatermarkAdorner : Adorner
    {
        public WatermarkAdorner(UIElement adornedElement, string watermarkText, Style watermarkStyle) : base(adornedElement)
        {
            _adornedElement = adornedElement;
            _canvas = new Canvas
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // The watermark hides or collapses whenever the adorned element does.
            var visibilityBinding = new Binding("Visibility") {Source = _adornedElement};
            _canvas.SetBinding(VisibilityProperty, visibilityBinding);

            // ActualHeight and ActualWidth keep the canvas the same size as the adorned element.
            var heightBinding = new Binding("ActualHeight") {Source = _adornedElement};
            _canvas.SetBinding(HeightProperty, heightBinding);

            var widthBinding = new Binding("ActualWidth") {Source = _adornedElement};
            _canvas.SetBinding(WidthProperty, widthBinding);

            _textBlock = new TextBlock
            {
                Style = watermarkStyle,
                Text = watermarkText,
            };

            _canvas.Children.Add(_textBlock);
            // The canvas must be added as a visual child, or WPF would not render it through
            // GetVisualChild.
            AddVisualChild(_canvas);
            _textBlock.InvalidateVisual();
        }

        private readonly Canvas _canvas;
        private readonly TextBlock _textBlock;
        private readonly UIElement _adornedElement;

        protected override Size MeasureOverride(Size constraint)
        {
            // The measure constraint is ignored, and the adorned element's RenderSize is used
            // instead.
            _canvas.Measure(_adornedElement.RenderSize);
            _textBlock.Measure(_canvas.DesiredSize);
            return _canvas.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _canvas.Arrange(new Rect(finalSize));
            _textBlock.Arrange(new Rect(_canvas.RenderSize));
            return _canvas.RenderSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored, because VisualChildrenCount is 1 and only index 0 is
            // requested.
            return _canvas;
        }

        protected override int VisualChildrenCount => 1;
    }
}

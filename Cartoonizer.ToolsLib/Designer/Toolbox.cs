using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Cartoonizer.ToolsLib.Designer
{
    /// <summary>
    /// A wrapping panel of the items put in it: buttons that run an effect, or bare images
    /// (stickers) that are dragged from here onto a DrawingCanvas.
    /// </summary>
    public class Toolbox : ItemsControl
    {
        public Toolbox()
        {
            var panel = new FrameworkElementFactory(typeof(WrapPanel));
            panel.SetValue(WrapPanel.ItemWidthProperty, 72.0);
            panel.SetValue(WrapPanel.ItemHeightProperty, 72.0);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ToolboxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ToolboxItem;
        }
    }

    /// <summary>
    /// Holds one item and takes the mouse for it (the images in it are not hit-test visible);
    /// a bare image is dragged out as its ImageSource.
    /// </summary>
    internal sealed class ToolboxItem : ContentControl
    {
        private Point? dragStart;

        public ToolboxItem()
        {
            Margin = new Thickness(2);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(ToolboxItem)) { VisualTree = border };
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            dragStart = e.GetPosition(this);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Image image = Content as Image;
            if (image == null || image.Source == null || dragStart == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            Vector moved = e.GetPosition(this) - dragStart.Value;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            dragStart = null;
            DragDrop.DoDragDrop(this, new DataObject(typeof(ImageSource), image.Source), DragDropEffects.Copy);
        }
    }
}

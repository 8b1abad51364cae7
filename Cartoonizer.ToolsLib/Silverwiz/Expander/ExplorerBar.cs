using System.Windows;
using System.Windows.Controls;

namespace Silverwiz.Expander
{
    /// <summary>A vertical, scrolling column of the panels (Expanders) put in it.</summary>
    public class ExplorerBar : ItemsControl
    {
        public ExplorerBar()
        {
            var scroller = new FrameworkElementFactory(typeof(ScrollViewer));
            scroller.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scroller.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            scroller.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            Template = new ControlTemplate(typeof(ExplorerBar)) { VisualTree = scroller };
        }
    }
}

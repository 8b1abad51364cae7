using System;
using System.Windows;
using System.Windows.Controls;

namespace Cartoonizer.ToolsLib.Controls
{
    /// <summary>
    /// The layout the adjustment dialogs share: labelled sliders, then OK and Cancel. Moving a
    /// slider calls back at once, so the canvas previews the change. The dialog opens over the
    /// canvas's window.
    /// </summary>
    internal sealed class AdjustmentForm
    {
        private readonly StackPanel rows = new StackPanel();
        private readonly Action changed;

        public AdjustmentForm(Window window, DrawingCanvas canvas, string title, Action changed)
        {
            this.changed = changed;
            window.Title = title;
            window.Width = 320;
            window.SizeToContent = SizeToContent.Height;
            window.ResizeMode = ResizeMode.NoResize;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowInTaskbar = false;
            window.Owner = Window.GetWindow(canvas);

            var ok = new Button { Content = "OK", Width = 75, IsDefault = true, Margin = new Thickness(0, 0, 6, 0) };
            ok.Click += (s, e) => window.DialogResult = true;
            var cancel = new Button { Content = "Cancel", Width = 75, IsCancel = true };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            var content = new DockPanel { Margin = new Thickness(10) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            content.Children.Add(buttons);
            content.Children.Add(rows);
            window.Content = content;
        }

        public Slider AddSlider(string label, int minimum, int maximum, int value)
        {
            var text = new TextBlock { Text = label + ": " + value };
            var slider = new Slider
            {
                Minimum = minimum,
                Maximum = maximum,
                Value = value,
                IsSnapToTickEnabled = true,
                TickFrequency = 1,
                Margin = new Thickness(0, 2, 0, 8)
            };
            slider.ValueChanged += (s, e) =>
            {
                text.Text = label + ": " + (int)slider.Value;
                changed();
            };
            rows.Children.Add(text);
            rows.Children.Add(slider);
            return slider;
        }
    }
}

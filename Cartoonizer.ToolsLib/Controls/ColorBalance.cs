using System;
using System.Windows;
using System.Windows.Controls;

namespace Cartoonizer.ToolsLib.Controls
{
    /// <summary>
    /// Shifts the red, green and blue of a DrawingCanvas's background. The canvas shows the
    /// change while the sliders move; OK keeps it, Cancel puts the canvas back as it was.
    /// </summary>
    public class ColorBalance : Window
    {
        private readonly DrawingCanvas canvas;
        private readonly int[] before;
        private readonly Slider red, green, blue;

        public ColorBalance(DrawingCanvas canvas)
        {
            this.canvas = canvas;
            before = canvas.Adjustment;
            var form = new AdjustmentForm(this, canvas, "Color Balance", Preview);
            red = form.AddSlider("Red", -100, 100, before[2]);
            green = form.AddSlider("Green", -100, 100, before[3]);
            blue = form.AddSlider("Blue", -100, 100, before[4]);
        }

        private void Preview()
        {
            if (red == null || green == null || blue == null)
                return;
            canvas.AdjustBrightness(before[0], before[1], (int)red.Value, (int)green.Value, (int)blue.Value);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (DialogResult != true)
                canvas.AdjustBrightness(before[0], before[1], before[2], before[3], before[4]);
            base.OnClosed(e);
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;

namespace Cartoonizer.ToolsLib.Controls
{
    /// <summary>
    /// Sets the brightness and contrast of a DrawingCanvas's background. The canvas shows the
    /// change while the sliders move; OK keeps it, Cancel puts the canvas back as it was.
    /// </summary>
    public class BrightnessContrast : Window
    {
        private readonly DrawingCanvas canvas;
        private readonly int[] before;
        private readonly Slider brightness, contrast;

        public BrightnessContrast(DrawingCanvas canvas)
        {
            this.canvas = canvas;
            before = canvas.Adjustment;
            var form = new AdjustmentForm(this, canvas, "Brightness/Contrast", Preview);
            brightness = form.AddSlider("Brightness", -100, 100, before[0]);
            contrast = form.AddSlider("Contrast", -100, 100, before[1]);
        }

        private void Preview()
        {
            if (brightness == null || contrast == null)
                return;
            canvas.AdjustBrightness((int)brightness.Value, (int)contrast.Value, before[2], before[3], before[4]);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (DialogResult != true)
                canvas.AdjustBrightness(before[0], before[1], before[2], before[3], before[4]);
            base.OnClosed(e);
        }
    }
}

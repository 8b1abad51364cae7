using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Cartoonizer.ToolsLib
{
    /// <summary>What the three colour values of DrawingCanvas.AdjustBrightness mean.</summary>
    public enum ColorAdjustment
    {
        /// <summary>Red, green and blue shifts, -100 to 100.</summary>
        RedGreenBlue,
        /// <summary>Saturation and lightness (-100 to 100) and hue (degrees).</summary>
        SaturationLightnessHue
    }

    /// <summary>
    /// The editing surface: a background picture, the stickers dropped on it from a Toolbox, and
    /// the mouse tools (ToolType). One canvas unit is one pixel of the background.
    /// </summary>
    public class DrawingCanvas : Canvas
    {
        public static readonly RoutedEvent SelectedToolChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedToolChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<ToolType>), typeof(DrawingCanvas));

        private readonly Image background = new Image { Stretch = Stretch.Fill };
        private readonly Rectangle band = new Rectangle
        {
            Stroke = Brushes.DodgerBlue,
            StrokeThickness = 1,
            StrokeDashArray = new DoubleCollection { 4, 2 },
            Fill = new SolidColorBrush(Color.FromArgb(40, 30, 144, 255)),
            Visibility = Visibility.Collapsed
        };

        /// <summary>The background as loaded (then cropped), Bgra32; adjustments start from it.</summary>
        private byte[] pixels;
        private int pixelWidth, pixelHeight;
        /// <summary>brightness, contrast and the three colour values last given.</summary>
        private int[] adjustment = new int[5];
        private ToolType tool = ToolType.Pointer;
        private double scale = 1;
        private Point dragStart;
        private bool banding, moving;

        public DrawingCanvas()
        {
            Background = Brushes.Transparent;
            AllowDrop = true;
            Focusable = true;
            ClipToBounds = true;
            Children.Add(background);
            Children.Add(band);
            SetZIndex(band, 1);
        }

        /// <summary>Raised when Tool changes, by a caller or by the canvas after a crop.</summary>
        public event RoutedPropertyChangedEventHandler<ToolType> SelectedToolChanged
        {
            add { AddHandler(SelectedToolChangedEvent, value); }
            remove { RemoveHandler(SelectedToolChangedEvent, value); }
        }

        public ToolType Tool
        {
            get { return tool; }
            set
            {
                if (tool == value)
                    return;
                ToolType old = tool;
                tool = value;
                ClearBand();
                RaiseEvent(new RoutedPropertyChangedEventArgs<ToolType>(old, value, SelectedToolChangedEvent));
            }
        }

        /// <summary>How AdjustBrightness reads its three colour values; red, green, blue unless set.</summary>
        public ColorAdjustment ColorAdjustment { get; set; }

        /// <summary>The zoom: 1 shows the picture at its pixel size.</summary>
        public double ActualScale
        {
            get { return scale; }
            set
            {
                scale = value;
                LayoutTransform = new ScaleTransform(value, value);
            }
        }

        /// <summary>
        /// Shows the picture at <paramref name="path"/>. The file is read at once and not kept
        /// open; the colour adjustments start again from nothing.
        /// </summary>
        public void SetBackground(string path)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            image.UriSource = new Uri(System.IO.Path.GetFullPath(path));
            image.EndInit();

            var bgra = new FormatConvertedBitmap(image, PixelFormats.Bgra32, null, 0);
            pixelWidth = bgra.PixelWidth;
            pixelHeight = bgra.PixelHeight;
            pixels = new byte[pixelWidth * pixelHeight * 4];
            bgra.CopyPixels(pixels, pixelWidth * 4, 0);
            adjustment = new int[5];
            Render();
        }

        /// <summary>
        /// Re-renders the background from the picture as loaded with these values (0 leaves a
        /// value unchanged), so values set back to 0 restore it.
        /// </summary>
        public void AdjustBrightness(int brightness, int contrast, int a, int b, int c)
        {
            adjustment = new[] { brightness, contrast, a, b, c };
            Render();
        }

        /// <summary>The values last given to AdjustBrightness, for the dialogs.</summary>
        internal int[] Adjustment
        {
            get { return (int[])adjustment.Clone(); }
        }

        /// <summary>Removes every sticker and the selection; the background stays.</summary>
        public void DeleteAll()
        {
            foreach (Sticker sticker in Stickers)
                Children.Remove(sticker);
            ClearBand();
        }

        public void UnselectAll()
        {
            foreach (Sticker sticker in Stickers)
                sticker.IsSelected = false;
            ClearBand();
        }

        /// <summary>What is shown: the adjusted background with its stickers, at scale 1.</summary>
        public ImageSource GetImageSource()
        {
            return Compose();
        }

        /// <summary>What is shown, as a System.Drawing image.</summary>
        public System.Drawing.Image ExportToImage()
        {
            using (var stream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(Compose()));
                encoder.Save(stream);
                stream.Position = 0;
                using (System.Drawing.Image decoded = System.Drawing.Image.FromStream(stream))
                    return new System.Drawing.Bitmap(decoded);
            }
        }

        /// <summary>
        /// Writes what is shown to the file <paramref name="uri"/> in the format that
        /// <paramref name="extension"/> names (.png, .gif, .bmp, .tif/.tiff; JPEG otherwise).
        /// </summary>
        public void ExportToImage(Uri uri, string extension)
        {
            BitmapSource image = Compose();
            BitmapEncoder encoder;
            switch ((extension ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "png":
                    encoder = new PngBitmapEncoder();
                    break;
                case "gif":
                    encoder = new GifBitmapEncoder();
                    break;
                case "bmp":
                    encoder = new BmpBitmapEncoder();
                    image = new FormatConvertedBitmap(image, PixelFormats.Bgr24, null, 0);
                    break;
                case "tif":
                case "tiff":
                    encoder = new TiffBitmapEncoder();
                    break;
                default:
                    encoder = new JpegBitmapEncoder { QualityLevel = 95 };
                    image = new FormatConvertedBitmap(image, PixelFormats.Bgr24, null, 0);
                    break;
            }
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (FileStream file = File.Create(uri.LocalPath))
                encoder.Save(file);
        }

        #region Mouse and keyboard

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (pixels == null)
                return;

            Focus();
            dragStart = e.GetPosition(this);
            ClearBand();
            Sticker hit = FindSticker(e.OriginalSource as DependencyObject);
            if (tool == ToolType.Pointer || (tool == ToolType.Select && hit != null && hit.IsSelected))
            {
                if (hit == null || !hit.IsSelected)
                    UnselectAll();
                if (hit == null)
                    return;
                hit.IsSelected = true;
                moving = true;
            }
            else
            {
                banding = true;
                SetLeft(band, dragStart.X);
                SetTop(band, dragStart.Y);
                band.Width = 0;
                band.Height = 0;
                band.Visibility = Visibility.Visible;
            }
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured)
                return;

            Point point = e.GetPosition(this);
            if (banding)
            {
                var rect = new Rect(dragStart, point);
                SetLeft(band, rect.X);
                SetTop(band, rect.Y);
                band.Width = rect.Width;
                band.Height = rect.Height;
            }
            else if (moving)
            {
                foreach (Sticker sticker in Stickers.Where(s => s.IsSelected))
                {
                    SetLeft(sticker, GetLeft(sticker) + point.X - dragStart.X);
                    SetTop(sticker, GetTop(sticker) + point.Y - dragStart.Y);
                }
                dragStart = point;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured)
                return;

            ReleaseMouseCapture();
            moving = false;
            if (!banding)
                return;

            banding = false;
            var rect = new Rect(dragStart, e.GetPosition(this));
            if (tool == ToolType.Crop)
            {
                ClearBand();
                Crop(rect);
            }
            else
            {
                // The selection stays shown until the next click or UnselectAll.
                foreach (Sticker sticker in Stickers)
                    sticker.IsSelected = rect.IntersectsWith(new Rect(GetLeft(sticker), GetTop(sticker), sticker.Width, sticker.Height));
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key != Key.Delete)
                return;
            foreach (Sticker sticker in Stickers.Where(s => s.IsSelected))
                Children.Remove(sticker);
            e.Handled = true;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effects = pixels != null && e.Data.GetDataPresent(typeof(ImageSource)) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>A sticker dragged from a Toolbox lands centred on the drop point.</summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            ImageSource source = e.Data.GetData(typeof(ImageSource)) as ImageSource;
            if (pixels == null || source == null)
                return;

            // A sticker larger than half the picture is scaled down to half of it.
            double fit = Math.Min(1, Math.Min(pixelWidth / 2.0 / source.Width, pixelHeight / 2.0 / source.Height));
            var sticker = new Sticker(source, source.Width * fit, source.Height * fit);
            Point point = e.GetPosition(this);
            SetLeft(sticker, point.X - sticker.Width / 2);
            SetTop(sticker, point.Y - sticker.Height / 2);
            UnselectAll();
            Children.Add(sticker);
            sticker.IsSelected = true;
            e.Handled = true;
        }

        #endregion

        private List<Sticker> Stickers
        {
            get { return Children.OfType<Sticker>().ToList(); }
        }

        private Sticker FindSticker(DependencyObject element)
        {
            while (element != null && element != this)
            {
                Sticker sticker = element as Sticker;
                if (sticker != null)
                    return sticker;
                element = VisualTreeHelper.GetParent(element);
            }
            return null;
        }

        private void ClearBand()
        {
            banding = false;
            band.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Cuts the background to <paramref name="rect"/> (canvas units, kept inside the picture),
        /// moves the stickers with it and goes back to the Pointer tool. A rectangle under 2 pixels
        /// wide or high is taken as a click and ignored.
        /// </summary>
        private void Crop(Rect rect)
        {
            rect.Intersect(new Rect(0, 0, pixelWidth, pixelHeight));
            if (rect.IsEmpty)
                return;
            int x = (int)Math.Floor(rect.Left), y = (int)Math.Floor(rect.Top);
            int width = Math.Min(pixelWidth, (int)Math.Ceiling(rect.Right)) - x;
            int height = Math.Min(pixelHeight, (int)Math.Ceiling(rect.Bottom)) - y;
            if (width < 2 || height < 2)
                return;

            var cropped = new byte[width * height * 4];
            for (int row = 0; row < height; row++)
                Buffer.BlockCopy(pixels, ((y + row) * pixelWidth + x) * 4, cropped, row * width * 4, width * 4);
            pixels = cropped;
            pixelWidth = width;
            pixelHeight = height;

            foreach (Sticker sticker in Stickers)
            {
                SetLeft(sticker, GetLeft(sticker) - x);
                SetTop(sticker, GetTop(sticker) - y);
            }
            Render();
            Tool = ToolType.Pointer;
        }

        private void Render()
        {
            if (pixels == null)
                return;
            Width = pixelWidth;
            Height = pixelHeight;
            background.Width = pixelWidth;
            background.Height = pixelHeight;

            byte[] shown = ColorAdjust.Apply(pixels, adjustment[0], adjustment[1], adjustment[2], adjustment[3], adjustment[4],
                ColorAdjustment == ColorAdjustment.SaturationLightnessHue);
            BitmapSource source = BitmapSource.Create(pixelWidth, pixelHeight, 96, 96, PixelFormats.Bgra32, null, shown, pixelWidth * 4);
            source.Freeze();
            background.Source = source;
        }

        /// <summary>The background with the stickers drawn over it, on white, one pixel per unit.</summary>
        private BitmapSource Compose()
        {
            int width = Math.Max(1, pixelWidth), height = Math.Max(1, pixelHeight);
            var visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));
                if (background.Source != null)
                    context.DrawImage(background.Source, new Rect(0, 0, pixelWidth, pixelHeight));
                foreach (Sticker sticker in Stickers)
                    context.DrawImage(sticker.Source, new Rect(GetLeft(sticker), GetTop(sticker), sticker.Width, sticker.Height));
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>A picture placed on the canvas, framed while selected.</summary>
        private sealed class Sticker : Grid
        {
            private readonly Rectangle frame = new Rectangle
            {
                Stroke = Brushes.DodgerBlue,
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection { 4, 2 },
                Visibility = Visibility.Collapsed
            };

            public Sticker(ImageSource source, double width, double height)
            {
                Source = source;
                Width = width;
                Height = height;
                Background = Brushes.Transparent;
                Children.Add(new Image { Source = source, Stretch = Stretch.Fill });
                Children.Add(frame);
            }

            public ImageSource Source { get; private set; }

            public bool IsSelected
            {
                get { return frame.Visibility == Visibility.Visible; }
                set { frame.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
            }
        }
    }
}

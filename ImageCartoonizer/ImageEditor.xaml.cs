/*
 * Loads a picture into a drawing canvas and lets the user switch canvas tools or open
 * colour-balance and brightness-contrast dialogs. On Apply, it exports the edited canvas to a copy
 * under the temp folder and points the held ImageFile at that copy. The window draws its own title
 * bar, so dragging, maximizing and restoring are done by hand, and the header grid columns are
 * swapped to show the matching button. ProcessImages copies helper files into a fresh temp folder,
 * runs CartoonizeHelper on each image between two progress callbacks, then deletes that folder.
 */
using System;
using System.IO;
using System.Windows;
using Cartoonizer.ToolsLib;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.Generic;
using System.Text;
using Cartoonizer.ToolsLib.Controls;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Resources;

namespace ImageCartoonizer
{
    /// <summary>
    /// Registration states. Window_Loaded compares Secure.Instance.IsRegistered against Registered.
    /// </summary>
    public enum ApplicationStat
    {
        Registered,
        Expired,
        Trial,
        TrialFirst
    };

    public partial class ImageEditor : Window
    {
        #region Fields
        public string TempFileLocation { get; set; }

        /// <summary>
        /// The position and size saved by btnMaximize_Click before filling the work area, and used
        /// again to restore. It only holds meaningful values while isMaximized is true.
        /// </summary>
        private Rect defaultRect;
        /// <summary>
        /// Tracks maximize state by hand: the window is resized directly and WindowState is never
        /// set to Maximized, so WindowState cannot report it.
        /// </summary>
        private bool isMaximized = false;
        /// <summary>
        /// The image being edited. It is null until one is passed to the constructor or picked in
        /// btnAddFiles_Click. Button_Click refuses to export without it, and UpdateEditingImage
        /// dereferences it directly.
        /// </summary>
        private ImageFile _imageFile;
        #endregion

        #region Constructors

        /// <summary>
        /// With no ImageFile, the canvas only gets a background if a fixed sample picture exists.
        /// _imageFile stays null, so Apply shows a prompt until a file is added.
        /// </summary>
        public ImageEditor()
        {
            InitializeComponent();
            if (File.Exists("C:\\Users\\Public\\Pictures\\Sample Pictures\\testimage.png"))
                drawingCanvas.SetBackground("C:\\Users\\Public\\Pictures\\Sample Pictures\\testimage.png");
        }

        /// <summary>
        /// imageFile is dereferenced at once, so it must not be null; its ActualFilePath becomes
        /// the canvas background.
        /// </summary>
        public ImageEditor(ImageFile imageFile)
        {
            InitializeComponent();
            _imageFile = imageFile;
            drawingCanvas.SetBackground(_imageFile.ActualFilePath);
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Header column 2 starts collapsed, matching the restored state that btnMaximize_Click
        /// sets back. If the template has a part named PART_Title, pressing it drags the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement title = this.FindName("PART_Title") as FrameworkElement;
            gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);

            if (null != title)
            {
                title.MouseLeftButtonDown += title_MouseLeftButtonDown;
            }

            if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
            {
            }

            UpdateToolsState();
        }
        #endregion

        #region Methods

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, which holds because this runs from
            // MouseLeftButtonDown.
            this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (!isMaximized)
            {   //maximise the window over the working area(excluding taskbar)
                // Width and height come from RestoreBounds while Left and Top come from the window
                // itself. For example, on a 1920x1080 screen with a 40-pixel taskbar at the
                // bottom, the window then fills 1920x1040 at (0,0).
                defaultRect = new Rect(Left, Top, RestoreBounds.Width, RestoreBounds.Height);
                this.Width = SystemParameters.WorkArea.Width;
                this.Height = SystemParameters.WorkArea.Height;
                this.Left = SystemParameters.WorkArea.Left;
                this.Top = SystemParameters.WorkArea.Top;
                isMaximized = true;
                // Hides column 1 and shows column 2 of the header grid; the restore branch swaps
                // them back.
                gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            { //un-maximise window to previous dimensions
                this.Width = defaultRect.Width;
                this.Height = defaultRect.Height;
                this.Left = defaultRect.Left;
                this.Top = defaultRect.Top;
                isMaximized = false;
                gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);
                gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            }
        }
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (_imageFile == null)
            {
                MessageBox.Show("Please Add Image First.");
                return;
            }
            // The caller of ShowDialog sees true. Setting DialogResult throws if the window was
            // not shown with ShowDialog.
            this.DialogResult = true;
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Cartoonizer"));
            // The copy in %TEMP%\Cartoonizer keeps the source's name, and the format passed is the
            // source extension in lower case. For example, "photo.PNG" is written to
            // "...\Cartoonizer\photo.PNG" as PNG. Sources sharing a name overwrite each other.
            string filePath = Path.Combine(Path.GetTempPath(), "Cartoonizer", Path.GetFileName(_imageFile.ActualFilePath));
            drawingCanvas.ExportToImage(new Uri(filePath), Path.GetExtension(_imageFile.ActualFilePath).ToLower());
            // From here on, the caller reads the exported temp copy through the same ImageFile
            // object, not the original file.
            _imageFile.ActualFilePath = filePath;
            Close();
        }

        private void drawingCanvas_SelectedToolChanged(object sender, RoutedPropertyChangedEventArgs<ToolType> e)
        {
            UpdateToolsState();
        }

        /// <summary>
        /// Only the Select and Crop toggles follow the canvas tool. The two dialog buttons are
        /// cleared on every call, so they never stay checked.
        /// </summary>
        private void UpdateToolsState()
        {
            btnSelect.IsChecked = drawingCanvas.Tool == ToolType.Select;
            btnCrop.IsChecked = drawingCanvas.Tool == ToolType.Crop;
            btnColorBalance.IsChecked = false;
            btnBrightnessContrast.IsChecked = false;
        }

        /// <summary>
        /// Shared handler that tells buttons apart by sender identity. Any other sender must be a
        /// ToggleButton whose Tag text names a ToolType member, for example Tag "Crop" selects
        /// ToolType.Crop. A null Tag throws NullReferenceException, and an unknown or wrongly cased
        /// name makes Enum.Parse throw ArgumentException.
        /// </summary>
        private void btnColorBalance_Click(object sender, RoutedEventArgs e)
        {
            if (sender == btnColorBalance)
            {
                ColorBalance dlg = new ColorBalance(drawingCanvas);
                if (dlg.ShowDialog() == true)
                {
                }
            }
            else if (sender == btnBrightnessContrast)
            {
                BrightnessContrast dlg = new BrightnessContrast(drawingCanvas);
                if (dlg.ShowDialog() == true)
                {
                }
            }
            else
                drawingCanvas.Tool = (ToolType)Enum.Parse(typeof(ToolType), ((ToggleButton)sender).Tag.ToString());

            // Runs after either dialog closes or the tool changes, so the toggle states match the
            // canvas again.
            UpdateToolsState();
        }
        #endregion

        private void btnCloseWindow_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Several files may be chosen, but each one replaces _imageFile and the canvas background
        /// in turn, so the last selected file is the one kept.
        /// </summary>
        private void btnAddFiles_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            StringBuilder filterString = new StringBuilder();
            filterString.Append("JPEG Files (*.jpeg)|*.jpeg|");
            filterString.Append("PNG Files (*.png)|*.png|");
            filterString.Append("JPG Files (*.jpg)|*.jpg|");
            filterString.Append("GIF Files (*.gif)|*.gif|");
            filterString.Append("All picture files|*.jpeg;*.png;*.jpg;*.gif|");
            filterString.Append("All files (*.*)|*.*");
            dlg.Filter = filterString.ToString();
            // FilterIndex counts from 1, so 5 selects the "All picture files" entry.
            dlg.FilterIndex = 5;
            dlg.Multiselect = true;

            if (dlg.ShowDialog() == true)
            {
                foreach (string file in dlg.FileNames)
                {
                    _imageFile = GetImageFromFile(file);
                    drawingCanvas.SetBackground(_imageFile.ActualFilePath);
                }
            }
        }

        /// <summary>
        /// Fills ImagePath and both size fields from the file on disk. FileInfo.Length throws
        /// FileNotFoundException if the file no longer exists.
        /// </summary>
        private ImageFile GetImageFromFile(string s)
        {
            ImageFile img = new ImageFile();
            FileInfo fi = new FileInfo(s);
            long sz = fi.Length;
            img.ImagePath = s;
            img.Size = FileUtil.bytesToSize(sz, 2);
            img.SizeInBytes = sz;
            return img;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (_imageFile == null)
            {
                MessageBox.Show("Please Add Image First.");
                return;
            }
        }

        /// <summary>
        /// Clears the canvas selection, then writes the same temp copy as the Apply button and
        /// repoints _imageFile at it, without closing the window.
        /// </summary>
        private void UpdateEditingImage()
        {
            drawingCanvas.UnselectAll();
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Cartoonizer"));
            // This follows the same naming rule as the Apply button: the source's name, in the
            // format of the source extension.
            string filePath = Path.Combine(Path.GetTempPath(), "Cartoonizer", Path.GetFileName(_imageFile.ActualFilePath));
            drawingCanvas.ExportToImage(new Uri(filePath), Path.GetExtension(_imageFile.ActualFilePath).ToLower());
            _imageFile.ActualFilePath = filePath;
        }

        /// <summary>
        /// Static, so it holds the folder of the most recent ProcessImages call. That folder is
        /// deleted when the call ends.
        /// </summary>
        public static string MainExecutablesPath { get; set; }

        /// <summary>
        /// Used as the file name given to one staged copy in ProcessImages.
        /// </summary>
        public static string FFMPEG_EXE_NAME = "ffmpeg.exe";
        public static string CONVERT_EXE_NAME = "ct.exe";

        /// <summary>
        /// Runs synchronously on the caller's thread, and both callbacks run there too. The caller
        /// is blocked for about one second per image plus half a second at the end, on top of the
        /// cartoonizing time.
        /// </summary>
        public void ProcessImages( List<ImageFile> images, string outFolder, int effectType, Action<ImageFile> StartProgressCallback, Action<ImageFile> EndProgressCallback)
        {
            string gmic_dir = GetGmicExecutablePath();
            string IM_dir = GetImageMagickExecutablePath();
            // GetRandomFileName returns an 8.3-style name such as "abcd1234.xyz"; dropping the
            // extension gives a folder like "%TEMP%\abcd1234".
            MainExecutablesPath = System.IO.Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()));
            // The finally block removes the staging folder even when a copy or a cartoonize step
            // throws; the exception still reaches the caller.
            try
            {
                System.IO.Directory.CreateDirectory(MainExecutablesPath);
                // Each file from the C32 folder is copied into the staging folder under a new
                // name, overwriting any copy already there. A missing source makes File.Copy
                // throw, which ends processing before any image is handled.
                System.IO.File.Copy(gmic_dir + "\\ca.deb", MainExecutablesPath + "\\ca.exe", true);
                System.IO.File.Copy(gmic_dir + "\\convert1.deb", MainExecutablesPath + "\\jpeg62.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert2.deb", MainExecutablesPath + "\\libfftw3-3.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert3.deb", MainExecutablesPath + "\\libgcc_s_dw2-1.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert4.deb", MainExecutablesPath + "\\libpng3.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert5.deb", MainExecutablesPath + "\\libpthread-2.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert6.deb", MainExecutablesPath + "\\libstdc++-6.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert7.deb", MainExecutablesPath + "\\zlib1.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert8.deb", MainExecutablesPath + "\\libgcc_s_sjlj-1.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert9.deb", MainExecutablesPath + "\\libjpeg-8.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert10.deb", MainExecutablesPath + "\\libpng15-15.dll", true);
                System.IO.File.Copy(gmic_dir + "\\convert11.deb", MainExecutablesPath + "\\libtiff-3.dll", true);

                // Files from the IM folder are staged the same way, beside the files from C32.
                System.IO.File.Copy(IM_dir + "\\ct", MainExecutablesPath + "\\ct.exe", true);
                System.IO.File.Copy(IM_dir + "\\ct1", MainExecutablesPath + "\\ct1.exe", true);
                System.IO.File.Copy(IM_dir + "\\cpst", MainExecutablesPath + "\\cpst.exe", true);
                System.IO.File.Copy(IM_dir + "\\ptce", MainExecutablesPath + "\\ptce.exe", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize1", MainExecutablesPath + "\\potrace.1", true);
                System.IO.File.Copy(IM_dir + "\\solidis.deb", MainExecutablesPath + "\\" + FFMPEG_EXE_NAME, true);

                // These data files go into the same folder as the staged executables.
                System.IO.File.Copy(IM_dir + "\\cartoonize12589.tis", MainExecutablesPath + "\\colors.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize13589.tis", MainExecutablesPath + "\\configure.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize14589.tis", MainExecutablesPath + "\\delegates.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize15589.tis", MainExecutablesPath + "\\english.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize16589.tis", MainExecutablesPath + "\\locale.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize17589.tis", MainExecutablesPath + "\\log.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize18589.tis", MainExecutablesPath + "\\magic.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize19589.tis", MainExecutablesPath + "\\mime.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize20589.tis", MainExecutablesPath + "\\thresholds.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize21589.tis", MainExecutablesPath + "\\type.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize22589.tis", MainExecutablesPath + "\\type-ghostscript.xml", true);
                System.IO.File.Copy(IM_dir + "\\cartoonize23589.tis", MainExecutablesPath + "\\sRGB.icm", true);


                // For each image: the start callback, then CartoonizeHelper with the staging
                // folder, the image's ActualFilePath, outFolder, effectType and the IM folder.
                // After that comes a fixed pause and then the end callback. An empty list only
                // stages and deletes the files.
                foreach (ImageFile image in images)
                {
                    StartProgressCallback(image);

                    CartoonizeHelper.CartoonizeImage(image, MainExecutablesPath, image.ActualFilePath, outFolder, effectType, IM_dir);

                    System.Threading.Thread.Sleep(1000);
                    EndProgressCallback(image);
                }

                System.Threading.Thread.Sleep(500);
            }
            finally {
                // Delete errors are swallowed, so a locked file leaves the folder behind instead
                // of replacing an exception already in flight.
                try
                {
                    System.IO.Directory.Delete(MainExecutablesPath, true);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Resolves to a "C32" folder next to the assembly that holds ImageEditor;
        /// GetImageMagickExecutablePath does the same for "IM".
        /// </summary>
        private static string GetGmicExecutablePath()
        {
            string strDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(ImageEditor)).Location);
            return System.IO.Path.Combine(strDirectory, "C32");
        }

        private static string GetImageMagickExecutablePath()
        {
            string strDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(ImageEditor)).Location);
            return System.IO.Path.Combine(strDirectory, "IM");
        }

        /// <summary>
        /// A thread-pool task raises Progress by 4 every 250 ms while it is below 85, calling the
        /// callback before each step on that worker thread. Starting from 0 that is 22 steps ending
        /// at 88, about 5.5 seconds. If Progress already starts at 85 or more, the callback is
        /// never called.
        /// </summary>
        private void StartProgressBar(ImageFile image, Action StartProgressCallback)
        {
            image.IsVisible = true;
            Task.Factory.StartNew(() =>
                {
                    while (image.Progress < 85)
                    {
                        StartProgressCallback();
                        System.Threading.Thread.Sleep(250);
                        image.Progress += 4;
                    }
                });
        }
    }
}

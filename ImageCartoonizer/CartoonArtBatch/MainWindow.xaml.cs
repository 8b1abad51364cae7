/*
 * Runs a batch picture converter. The user fills a data grid with image files, picks an output
 * folder, then chooses an effect in EffectSelector. A thread-pool task then stages helper files
 * into a random temp folder and passes each image to CartoonizeHelper.CartoonizeImage. _images is
 * the list shared by the grid and every handler; because a plain List raises no change
 * notifications, each change is followed by datagrid.Items.Refresh. ImageFile objects are changed
 * from worker threads, while control updates are sent back to the UI thread through the
 * Dispatcher. Secure.Instance.IsRegistered decides whether the Register dialog appears at load and
 * after each successful batch. The last chosen output folder is kept in a text file under the
 * machine TEMP folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using Cartoonizer.ToolsLib;
using System.Threading;
using Microsoft.Windows.Controls;
using System.Threading.Tasks;
using System.Reflection;
using System.Windows.Threading;
using ImageCartoonizer;
using CartoonArtBatch.Properties;

namespace CartoonArtBatch
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Position and size saved just before the custom maximize and put back on restore. Its
        /// value only matters while isMaximized is true.
        /// </summary>
        private Rect defaultRect;
        /// <summary>
        /// Tracks the window's own maximize state, kept apart from WindowState. btnMaximize_Click
        /// resizes the window to the work area instead of setting WindowState.Maximized, so
        /// WindowState stays Normal and this flag is the only record of the toggle.
        /// </summary>
        private bool isMaximized = false;

        /// <summary>
        /// Backing list of the grid, set as ItemsSource in Window_Loaded. Button_Click copies it
        /// before a batch. The ImageFile objects in it are shared with the worker tasks, which set
        /// Progress, IsVisible, OutputFileName and IsFileConverted on them.
        /// </summary>
        List<ImageFile> _images;

        /// <summary>
        /// The list is created before InitializeComponent, so it already exists when the XAML-built
        /// controls and their handlers come up.
        /// </summary>
        public MainWindow()
        {
            _images = new List<ImageFile>();
            InitializeComponent();
        }

        /// <summary>
        /// Runs once the window is loaded. In order, it wires title dragging, binds the grid,
        /// checks the registration state and restores the saved output folder.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement title = (FrameworkElement)this.FindName("PART_Title");
            // Column 2 of the header button grid starts with zero star width. btnMaximize_Click
            // swaps the widths of columns 1 and 2, so this sets the starting, not-maximized
            // layout.
            gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);
            // bind the mouse event handler
            if (title != null)
            {
                // Dragging is wired only if an element named PART_Title is found in the window's
                // name scope. If FindName returns null, the window cannot be dragged by its title.
                title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            }
            // Binds the grid to the list object itself. Adding or removing items later does not
            // notify the grid, which is why each handler calls Items.Refresh.
            datagrid.ItemsSource = this._images;

            // A Trial or Expired state shows the Buy Now button and opens Register modally. The
            // dialog result is ignored. Instead, IsRegistered is read again after the dialog
            // closes, so registering inside the dialog changes what the next checks see.
            if (Secure.Instance.IsRegistered == ApplicationStat.Trial || Secure.Instance.IsRegistered == ApplicationStat.Expired)
            {
                Register register = new Register();
                btnBuyNow.Visibility = Visibility.Visible;
                if (register.ShowDialog() == true)
                {

                }
                // If the state is still Expired after the dialog, Close is called. Close does not
                // leave this method, so the lines below it still run.
                if (Secure.Instance.IsRegistered == ApplicationStat.Expired)
                {
                    this.Close();
                }
            }

            // lblTrialProduct is made visible only when the state is exactly Registered; the Trial
            // and Expired paths leave it as the XAML set it.
            if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
            {
                lblTrialProduct.Visibility = Visibility.Visible;

            }

            // ReadOutputPathSelected returns an empty string when no settings file exists, and
            // null when the file is empty. The whitespace check covers both cases, so the text box
            // keeps its XAML value unless a real path was saved.
            string selectedPath = ReadOutputPathSelected();
            if (!string.IsNullOrWhiteSpace(selectedPath))
            {
                txtOutputPath.Text = selectedPath;
            }
        }

        /// <summary>
        /// To move window from title of window
        /// </summary>
        void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must be called while the left mouse button is down; being wired to
            // MouseLeftButtonDown on the title meets that need.
            DragMove();
        }

        #region Window Close Min Max Events

        /// <summary>
        /// To close window
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// To Maximize/Restore window
        /// </summary>
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between the saved bounds and a full work-area window. The header columns are
            // swapped in each branch, so exactly one of columns 1 and 2 has width at any time.
            switch (isMaximized)
            {
                case false:
                    // Left and Top come from the current position, and the size comes from
                    // RestoreBounds. SystemParameters.WorkArea leaves out the taskbar, so the
                    // window fills the desktop without covering it.
                    defaultRect = new Rect(this.Left, this.Top, this.RestoreBounds.Width, this.RestoreBounds.Height);
                    this.Width = SystemParameters.WorkArea.Width;
                    this.Height = SystemParameters.WorkArea.Height;
                    this.Left = SystemParameters.WorkArea.Left;
                    this.Top = SystemParameters.WorkArea.Top;
                    isMaximized = true;
                    // Column 1 collapses and column 2 takes the space, the reverse of the restore
                    // branch below.
                    gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                    gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                    break;
                case true:
                    // Restores the rectangle saved on the last maximize. defaultRect is only
                    // written in the false branch, so a restore always follows a maximize.
                    this.Width = defaultRect.Width;
                    this.Height = defaultRect.Height;
                    this.Left = defaultRect.Left;
                    this.Top = defaultRect.Top;
                    isMaximized = false;
                    gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);
                    gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    break;
            }
        }

        /// <summary>
        /// To Minimize Window
        /// </summary>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing uses the normal WindowState, unlike maximize, so the taskbar restore
            // brings back whichever size the custom toggle left.
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        #endregion

        /// <summary>
        /// Same effect as the title-bar close button.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnClearList_Click(object sender, RoutedEventArgs e)
        {
            // Empties the backing list and hides both status texts, including a conversion message
            // left visible by a previous batch.
            _images.Clear();
            datagrid.Items.Refresh();
            progressbartext.Visibility = Visibility.Collapsed;
            progressbartext1.Visibility = Visibility.Collapsed;
        }

        private void btnRemoveFile_Click(object sender, RoutedEventArgs e)
        {
            // Items are removed from the backing list only. The grid does not see these removals
            // until Refresh, so its SelectedItems does not change while this loop runs. A running
            // batch works on its own copy, so removing rows does not stop images already queued.
            foreach (var item in datagrid.SelectedItems)
                _images.Remove((ImageFile)item);
            datagrid.Items.Refresh();
        }

        private void btnAddFiles_Click(object sender, RoutedEventArgs e)
        {
            // Called every time Add Files is pressed, before the dialog opens, so it runs even
            // when the user then cancels.
            CartoonizeHelper.DeleteEffectImages();
            OpenFileDialog fileDlg = new OpenFileDialog();
            StringBuilder sb = new StringBuilder(); ;
            // Each filter entry is a description and a pattern separated by '|'; the six entries
            // are joined with '|' as well, and the last one has no trailing bar.
            sb.Append("JPEG Files (*.jpeg)|*.jpeg|");
            sb.Append("PNG Files (*.png)|*.png|");
            sb.Append("JPG Files (*.jpg)|*.jpg|");
            sb.Append("GIF Files (*.gif)|*.gif|");
            sb.Append("All picture files|*.jpeg;*.png;*.jpg;*.gif|");
            sb.Append("All files (*.*)|*.*");
            fileDlg.Filter = sb.ToString();
            // FilterIndex is 1-based, so 5 selects the fifth entry, "All picture files", as the
            // first filter shown.
            fileDlg.FilterIndex = 5;
            fileDlg.Multiselect = true;

            // Display OpenFileDialog by calling ShowDialog method
            var result = fileDlg.ShowDialog();

            // ShowDialog returns a nullable bool, and only true adds files. No duplicate check is
            // made, so choosing the same file twice gives two rows.
            if (result == true)
            {
                foreach (var filename in fileDlg.FileNames)
                {
                    _images.Add(GetImageFromFile(filename));
                }
            }
            // Refreshes even when the dialog was cancelled, which is harmless because the list is
            // then unchanged.
            datagrid.Items.Refresh();
        }

        /// <summary>
        /// Builds a grid row from a path. FileInfo.Length throws FileNotFoundException if the file
        /// is gone, and the exception goes up to btnAddFiles_Click. The exact byte count is kept in
        /// SizeInBytes, and Size holds the display text from FileUtil.bytesToSize.
        /// </summary>
        private ImageFile GetImageFromFile(string s)
        {
            long length = new System.IO.FileInfo(s).Length;
            return new ImageFile()
            {
                ImagePath = s,
                Size = FileUtil.bytesToSize(length, 2),
                SizeInBytes = length,
                FileName = Path.GetFileName(s)
            };
        }

        private void datagrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Column 1 takes whatever width the grid has beyond 364 units. For example, a grid
            // 1000 wide gives column 1 a width of 636.
            datagrid.Columns[1].Width = e.NewSize.Width - 364;
        }

        /// <summary>
        /// Initial folder priority is the current text box value first, then the saved setting;
        /// otherwise the dialog opens at its default location.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // The Windows Forms folder dialog is used from WPF; its result is compared to the
            // Forms DialogResult enum, not a nullable bool.
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (!string.IsNullOrWhiteSpace(txtOutputPath.Text))
            {
                dlg.SelectedPath = txtOutputPath.Text;
            }
            else
            {
                string selectedPath = ReadOutputPathSelected();
                if (!string.IsNullOrWhiteSpace(selectedPath))
                {
                    dlg.SelectedPath = selectedPath;
                }
            }

            var res = dlg.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                // Only OK updates the text box and saves the path; Cancel leaves both unchanged.
                txtOutputPath.Text = dlg.SelectedPath;
                CreateOutputPathSelected(txtOutputPath.Text);
            }
        }

        /// <summary>
        /// Starts a batch. The output path is checked before the image count, so with neither set
        /// only the path message appears. IsNullOrEmpty lets a whitespace-only path through.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtOutputPath.Text))
            {
                MessageBox.Show("Please select output path first.");
            }
            else if (_images.Count == 0)
            {
                MessageBox.Show("Please Add Images First.");
            }
            else
            {
                EffectSelector window = new EffectSelector();
                // The status text appears before the effect dialog opens and is hidden again at
                // the else branch if that dialog is cancelled.
                progressbartext.Visibility = Visibility.Visible;
                progressbartext.Text = "\r\n Uploading in progress...\r\n ";
                if (window.ShowDialog() == true)
                {
                    // The folder is read here, on the UI thread, because a TextBox may only be
                    // read on the thread that owns it; the worker uses this copied string.
                    string outFolder = this.txtOutputPath.Text;
                    // Works on a copy, taken here on the UI thread, so Remove or Clear on _images
                    // during the batch cannot change the list being enumerated. The ImageFile
                    // objects themselves are shared, so progress set on them still shows in the
                    // grid.
                    List<ImageFile> images = new List<ImageFile>(_images);
                    // The batch runs on a thread-pool task, so this handler returns at once and
                    // the window stays responsive. Every UI change inside the task goes through
                    // the Dispatcher.
                    Task.Factory.StartNew(() =>
                    {
                        bool failed = false;
                        try
                        {
                            // ProcessImages calls the first callback before each image and the
                            // second after it. Both callbacks run on the worker thread, so each
                            // one sends its work to the UI thread.
                            ProcessImages(images, outFolder, window.EffectType, (image) =>
                            {
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // StartProgressBar starts a task of its own, so the refresh
                                    // callback given to it sends its Items.Refresh back through
                                    // BeginInvoke rather than calling the grid directly.
                                    StartProgressBar(image, () => Dispatcher.BeginInvoke((Action)(() => datagrid.Items.Refresh()), null));
                                }), null);
                            }, (image) => {
                                // Sets Progress to 100 on the UI thread. The follow-up BeginInvoke
                                // is queued after that, so the status text is hidden and the grid
                                // refreshed only after the value is set.
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Setting 100 keeps Progress above 80, so the polling loop in
                                    // StartProgressBar for this image keeps running until the
                                    // reset after the batch.
                                    image.Progress = 100;
                                    Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        progressbartext.Visibility = Visibility.Collapsed;
                                        datagrid.Items.Refresh();
                                    }), null);
                                }), null);
                            });

                            // Invoke is synchronous, so the worker waits until the final refresh
                            // has run on the UI thread before it queues the completion work below.
                            progressbartext.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                                datagrid.Items.Refresh();
                                progressbartext.Visibility = Visibility.Collapsed;
                            }));
                        }
                        catch (Exception ex)
                        {
                            // Any exception from staging, conversion or the Invoke above ends
                            // here. Images after the failing one are not converted, and the flag
                            // picks the failure branch of the completion work.
                            failed = true;
                            MessageBox.Show(ex.Message);
                        }

                        // Queued whether or not ProcessImages threw; a failed batch shows only its
                        // error.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Three outcomes: on failure, only the status text is hidden. A
                            // Registered state gets a plain success box. Any other state gets the
                            // trial notice followed by the Register dialog.
                            if (failed)
                            {
                                progressbartext.Visibility = Visibility.Collapsed;
                            }
                            else if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                            {
                                MessageBox.Show("Converted successfully!", "Converted Successfully", MessageBoxButton.OK, MessageBoxImage.Information);
                                progressbartext.Visibility = Visibility.Collapsed;

                            }
                            else
                            {
                                MessageBox.Show("Converted successfully!" + "\r\n " + "\r\nYou are using a Trial version, please note that this Trial version will add a watermark to the cartoonized photo.\r\n " + "\r\n");
                                Register register = new Register();
                                // The dialog result is ignored; the next batch reads the
                                // registration state again.
                                if (register.ShowDialog() == true)
                                {

                                }
                                progressbartext.Visibility = Visibility.Collapsed;

                            }
                            // Resets every item in the current _images list, not the batch copy.
                            // Setting Progress to 0 is what ends the polling loop that
                            // StartProgressBar started for each converted image.
                            foreach (var itm in _images)
                            {
                                itm.IsVisible = false;
                                itm.Progress = 0;
                            }
                            datagrid.Items.Refresh();

                        }), null);
                    });
                }
                else
                {
                    progressbartext.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region Progress bar

        /// <summary>
        /// Drives the progress display for one image on a thread-pool task. In the first phase,
        /// Progress rises by 20 every 110 ms, with a refresh each step; starting from 0 it takes
        /// five steps, about 550 ms, to reach 100. The second phase then updates the status text
        /// until Progress drops to 80 or below.
        /// </summary>
        private void StartProgressBar(ImageFile image, Action StartProgressCallback)
        {
            Task.Factory.StartNew(() =>
            {
                // IsVisible and Progress are set from this worker task; the grid shows them only
                // on the next Items.Refresh.
                image.IsVisible = true;
                while (image.Progress < 100)
                {
                    StartProgressCallback(); Thread.Sleep(110);
                    image.Progress += 20;


                }
                // Loops without sleeping while Progress is above 80, counting the files in
                // CartoonizeHelper.path on each pass. Only the reset to 0 after the batch makes
                // the condition false.
                while (image.Progress > 80)
                {
                    try
                    {
                        int currentfile = 0;
                        if (System.IO.Directory.Exists(CartoonizeHelper.path))
                        {
                            // If the folder does not exist the count stays 0, and the text becomes
                            // "Please wait...".
                            currentfile = Directory.GetFiles(CartoonizeHelper.path).Count();
                        }
                        int uploadendfile = 12;
                        // Integer arithmetic: 6 files gives 6 × 95 / 12 = 47, shown as "47%". 12
                        // files gives 95. 13 files gives 102, which is not below 100, so the text
                        // keeps its last value.
                        int percentage = (currentfile * 95) / (uploadendfile);

                        // Invoke blocks this task until the UI thread has run the update, so each
                        // pass of the loop waits for the UI thread to handle it.
                        progressbartext.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {

                            if (percentage == 0)
                                this.progressbartext.Text = "\r\n Please wait...\r\n";
                            // Both operands of the non-short-circuit '&' are evaluated; for two
                            // bools the result is the same as '&&'.
                            if (percentage > 0 & percentage < 100)
                            {

                                this.progressbartext.Visibility = Visibility.Visible;
                                this.progressbartext.Text = "\r\n Conversion in progress...\r\n" + percentage.ToString() + "%\r\n";
                            }

                        }));


                    }
                    catch (Exception)
                    {
                    }
                }
            });

        }
        #endregion

        /// <summary>
        /// Static, so one value is shared by all instances. ProcessImages overwrites it with a new
        /// random folder at the start of each batch and deletes that folder at the end.
        /// </summary>
        public static String tempPath
        {
            get;
            set;
        }

        /// <summary>
        /// Runs on the batch worker thread. In order, it finds the two helper folders, picks a
        /// random temp folder, copies one data file under ApplicationData, stages the helper files
        /// into the temp folder, converts the images one by one, and finally deletes the temp
        /// folder.
        /// </summary>
        public void ProcessImages(List<ImageFile> images, string outFolder, int effectType, Action<ImageFile> StartProgressCallback, Action<ImageFile> EndProgressCallback)
        {
            string gmicLocation = GetGmicExecutablePath();
            string imageMagickLocation = GetImageMagickExecutablePath();
            // GetRandomFileName returns an 8.3 style name; dropping the extension leaves an
            // 8-character folder name under the user's temp path. The folder is not created until
            // inside the try block.
            tempPath = System.IO.Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));// Create random directory

            // CreateDirectory does nothing if the gmic folder already exists, so this works on
            // every run.
            string datafolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\gmic\";
            System.IO.Directory.CreateDirectory(datafolder);
            string destFile = Path.Combine(datafolder, "update294.gmic");



            // This copy overwrites any earlier one and sits outside the try. If it throws, the
            // exception reaches Button_Click's catch before the temp folder is created, and the
            // finally block does not run.
            System.IO.File.Copy(gmicLocation + @"\" + "u294g", destFile, true);

            try
            {

                // The name is newly random, so the folder normally does not exist yet; the check
                // makes creation harmless either way.
                if (!Directory.Exists(tempPath)) // create temp directory
                {
                    Directory.CreateDirectory(tempPath);
                }

                // More than 10 files already in the folder skips all staging. A freshly named
                // folder is normally empty, so the else branch usually runs.
                if (Directory.GetFiles(tempPath).Length > 10)
                {
                }
                else
                {
                    // Each source under the C64 or C32 folder is copied to a new name in the temp
                    // folder, overwriting any file already there. A missing source throws
                    // FileNotFoundException; the finally block then deletes the folder and the
                    // error reaches Button_Click's catch.
                    File.Copy(gmicLocation + @"\" + "ca.deb", tempPath + @"\" + "ca.exe", true);
                    File.Copy(gmicLocation + @"\" + "ca.deb", tempPath + @"\" + "ca.exe", true);
                    File.Copy(gmicLocation + @"\" + "convert1.deb", tempPath + @"\" + "libbrotlicommon.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert2.deb", tempPath + @"\" + "libbrotlidec.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert3.deb", tempPath + @"\" + "libcrypto-1_1-x64.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert4.deb", tempPath + @"\" + "libcurl-4.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert5.deb", tempPath + @"\" + "libfftw3-3.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert6.deb", tempPath + @"\" + "libgcc_s_seh-1.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert7.deb", tempPath + @"\" + "libgomp-1.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert8.deb", tempPath + @"\" + "libiconv-2.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert9.deb", tempPath + @"\" + "libidn2-0.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert10.deb", tempPath + @"\" + "libintl-8.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert11.deb", tempPath + @"\" + "libjpeg-8.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert12.deb", tempPath + @"\" + "liblzma-5.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert13.deb", tempPath + @"\" + "libnghttp2-14.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert14.deb", tempPath + @"\" + "libpng16-16.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert15.deb", tempPath + @"\" + "libpsl-5.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert16.deb", tempPath + @"\" + "libssh2-1.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert17.deb", tempPath + @"\" + "libssl-1_1-x64.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert18.deb", tempPath + @"\" + "libstdc++-6.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert19.deb", tempPath + @"\" + "libtiff-5.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert20.deb", tempPath + @"\" + "libunistring-2.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert21.deb", tempPath + @"\" + "libwinpthread-1.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert22.deb", tempPath + @"\" + "libzstd.dll", true);
                    File.Copy(gmicLocation + @"\" + "convert23.deb", tempPath + @"\" + "zlib1.dll", true);

                    // The second group comes from the IM folder next to the assembly and goes into
                    // the same flat temp folder, again renaming each file as it is copied.
                    File.Copy(imageMagickLocation + @"\" + "convert", tempPath + @"\" + "convert.exe", true);
                    File.Copy(imageMagickLocation + @"\" + "convert1", tempPath + @"\" + "convert1.exe", true);
                    File.Copy(imageMagickLocation + @"\" + "composite", tempPath + @"\" + "composite.exe", true);
                    File.Copy(imageMagickLocation + @"\" + "ptce", tempPath + @"\" + "ptce.exe", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize1", tempPath + @"\" + "potrace.1", true);
                    File.Copy(imageMagickLocation + @"\" + "atl90.dll", tempPath + @"\" + "atl90.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "mfc90.dll", tempPath + @"\" + "mfc90.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "msvcp90.dll", tempPath + @"\" + "msvcp90.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "msvcr90.dll", tempPath + @"\" + "msvcr90.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "vcomp90.dll", tempPath + @"\" + "vcomp90.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "vcomp100.dll", tempPath + @"\" + "vcomp100.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "X11.dll", tempPath + @"\" + "X11.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto", tempPath + @"\" + "automaticktrace.exe", true);
                    File.Copy(imageMagickLocation + @"\" + "auto", tempPath + @"\" + "automaticktrace.exe", true);
                    File.Copy(imageMagickLocation + @"\" + "auto1", tempPath + @"\" + "CORE_RL_hdf_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto2", tempPath + @"\" + "CORE_RL_lcms_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto3", tempPath + @"\" + "CORE_RL_magick_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto4", tempPath + @"\" + "CORE_RL_ttf_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto5", tempPath + @"\" + "CORE_RL_xlib_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto6", tempPath + @"\" + "delegates.mgk", true);
                    File.Copy(imageMagickLocation + @"\" + "auto7", tempPath + @"\" + "fonts.mgk", true);
                    File.Copy(imageMagickLocation + @"\" + "auto8", tempPath + @"\" + "IM_MOD_RL_8bim_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto9", tempPath + @"\" + "IM_MOD_RL_art_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto10", tempPath + @"\" + "IM_MOD_RL_avi_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto11", tempPath + @"\" + "IM_MOD_RL_avs_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto12", tempPath + @"\" + "IM_MOD_RL_bmp_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto13", tempPath + @"\" + "IM_MOD_RL_cmyk_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto14", tempPath + @"\" + "IM_MOD_RL_cut_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto15", tempPath + @"\" + "IM_MOD_RL_dcm_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto16", tempPath + @"\" + "IM_MOD_RL_dps_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto17", tempPath + @"\" + "IM_MOD_RL_dpx_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto18", tempPath + @"\" + "IM_MOD_RL_ept_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto19", tempPath + @"\" + "IM_MOD_RL_fax_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto20", tempPath + @"\" + "IM_MOD_RL_fits_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto21", tempPath + @"\" + "IM_MOD_RL_fpx_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto22", tempPath + @"\" + "IM_MOD_RL_gif_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto23", tempPath + @"\" + "IM_MOD_RL_gradient_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto24", tempPath + @"\" + "IM_MOD_RL_gray_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto25", tempPath + @"\" + "IM_MOD_RL_hdf_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto26", tempPath + @"\" + "IM_MOD_RL_histogram_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto27", tempPath + @"\" + "IM_MOD_RL_html_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto28", tempPath + @"\" + "IM_MOD_RL_icm_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto29", tempPath + @"\" + "IM_MOD_RL_icon_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto30", tempPath + @"\" + "IM_MOD_RL_iptc_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto31", tempPath + @"\" + "IM_MOD_RL_jbig_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto32", tempPath + @"\" + "IM_MOD_RL_jpeg_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto33", tempPath + @"\" + "IM_MOD_RL_label_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto34", tempPath + @"\" + "IM_MOD_RL_logo_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto35", tempPath + @"\" + "IM_MOD_RL_map_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto36", tempPath + @"\" + "IM_MOD_RL_matte_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto37", tempPath + @"\" + "IM_MOD_RL_miff_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto38", tempPath + @"\" + "IM_MOD_RL_mono_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto39", tempPath + @"\" + "IM_MOD_RL_mpc_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto40", tempPath + @"\" + "IM_MOD_RL_mtv_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto41", tempPath + @"\" + "IM_MOD_RL_mvg_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto42", tempPath + @"\" + "IM_MOD_RL_null_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto43", tempPath + @"\" + "IM_MOD_RL_pcd_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto44", tempPath + @"\" + "IM_MOD_RL_pcl_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto45", tempPath + @"\" + "IM_MOD_RL_pcx_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto46", tempPath + @"\" + "IM_MOD_RL_pdb_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto47", tempPath + @"\" + "IM_MOD_RL_pdf_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto48", tempPath + @"\" + "IM_MOD_RL_pict_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto49", tempPath + @"\" + "IM_MOD_RL_pix_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto50", tempPath + @"\" + "IM_MOD_RL_plasma_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto51", tempPath + @"\" + "IM_MOD_RL_png_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto52", tempPath + @"\" + "IM_MOD_RL_pnm_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto53", tempPath + @"\" + "IM_MOD_RL_preview_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto54", tempPath + @"\" + "IM_MOD_RL_ps2_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto55", tempPath + @"\" + "IM_MOD_RL_ps3_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto56", tempPath + @"\" + "IM_MOD_RL_psd_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto57", tempPath + @"\" + "IM_MOD_RL_ps_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto58", tempPath + @"\" + "IM_MOD_RL_pwp_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto59", tempPath + @"\" + "IM_MOD_RL_rgb_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto60", tempPath + @"\" + "IM_MOD_RL_rla_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto61", tempPath + @"\" + "IM_MOD_RL_rle_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto62", tempPath + @"\" + "IM_MOD_RL_sct_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto63", tempPath + @"\" + "IM_MOD_RL_sfw_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto64", tempPath + @"\" + "IM_MOD_RL_sgi_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto65", tempPath + @"\" + "IM_MOD_RL_stegano_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto66", tempPath + @"\" + "IM_MOD_RL_sun_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto67", tempPath + @"\" + "IM_MOD_RL_svg_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto68", tempPath + @"\" + "IM_MOD_RL_tga_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto69", tempPath + @"\" + "IM_MOD_RL_tiff_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto70", tempPath + @"\" + "IM_MOD_RL_tile_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto71", tempPath + @"\" + "IM_MOD_RL_tim_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto72", tempPath + @"\" + "IM_MOD_RL_ttf_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto73", tempPath + @"\" + "IM_MOD_RL_txt_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto74", tempPath + @"\" + "IM_MOD_RL_uil_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto75", tempPath + @"\" + "IM_MOD_RL_url_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto76", tempPath + @"\" + "IM_MOD_RL_uyvy_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto77", tempPath + @"\" + "IM_MOD_RL_vicar_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto78", tempPath + @"\" + "IM_MOD_RL_vid_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto79", tempPath + @"\" + "IM_MOD_RL_viff_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto80", tempPath + @"\" + "IM_MOD_RL_wbmp_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto81", tempPath + @"\" + "IM_MOD_RL_wmf_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto82", tempPath + @"\" + "IM_MOD_RL_wpg_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto83", tempPath + @"\" + "IM_MOD_RL_xbm_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto84", tempPath + @"\" + "IM_MOD_RL_xc_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto85", tempPath + @"\" + "IM_MOD_RL_xpm_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto86", tempPath + @"\" + "IM_MOD_RL_xwd_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto87", tempPath + @"\" + "IM_MOD_RL_x_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto88", tempPath + @"\" + "IM_MOD_RL_yuv_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto89", tempPath + @"\" + "LIBR_RL_BZLIB_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto90", tempPath + @"\" + "LIBR_RL_FPXjpeg_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto91", tempPath + @"\" + "LIBR_RL_FPX_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto92", tempPath + @"\" + "LIBR_RL_JBIG_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto93", tempPath + @"\" + "LIBR_RL_JPEG_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto94", tempPath + @"\" + "LIBR_RL_PNG_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto95", tempPath + @"\" + "LIBR_RL_TIFF_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto96", tempPath + @"\" + "LIBR_RL_ZLIB_.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto97", tempPath + @"\" + "magic.mgk", true);
                    File.Copy(imageMagickLocation + @"\" + "auto98", tempPath + @"\" + "modules.mgk", true);
                    File.Copy(imageMagickLocation + @"\" + "auto99", tempPath + @"\" + "COPYING.LIB", true);
                    File.Copy(imageMagickLocation + @"\" + "auto100", tempPath + @"\" + "msvcp70.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto101", tempPath + @"\" + "msvcr70.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto102", tempPath + @"\" + "pstoedit.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "auto103", tempPath + @"\" + "stddrivers.dll", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize12589.tis", tempPath + @"\" + "colors.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize13589.tis", tempPath + @"\" + "configure.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize14589.tis", tempPath + @"\" + "delegates.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize15589.tis", tempPath + @"\" + "english.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize16589.tis", tempPath + @"\" + "locale.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize17589.tis", tempPath + @"\" + "log.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize18589.tis", tempPath + @"\" + "magic.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize19589.tis", tempPath + @"\" + "mime.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize20589.tis", tempPath + @"\" + "thresholds.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize21589.tis", tempPath + @"\" + "type.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize22589.tis", tempPath + @"\" + "type-ghostscript.xml", true);
                    File.Copy(imageMagickLocation + @"\" + "cartoonize23589.tis", tempPath + @"\" + "sRGB.icm", true);
                    // The mask subfolder must exist first, because File.Copy does not create
                    // missing directories. The forward slash in these paths is accepted by the
                    // Windows file APIs.
                    Directory.CreateDirectory(tempPath + @"\" + "mask");
                    File.Copy(imageMagickLocation + @"\" + "mask/texture101", tempPath + @"\" + "mask/texture101.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/texture102", tempPath + @"\" + "mask/texture102.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/texture102", tempPath + @"\" + "mask/texture102.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/texture103", tempPath + @"\" + "mask/texture103.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/texture104", tempPath + @"\" + "mask/texture104.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/texture105", tempPath + @"\" + "mask/texture105.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/note", tempPath + @"\" + "mask/note.jpg", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/Background_painting", tempPath + @"\" + "mask/Background_painting.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/19", tempPath + @"\" + "mask/19.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/20", tempPath + @"\" + "mask/20.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/21", tempPath + @"\" + "mask/21.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/23", tempPath + @"\" + "mask/23.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/stripe2", tempPath + @"\" + "mask/stripe2.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/p43", tempPath + @"\" + "mask/p43.jpg", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/p43png", tempPath + @"\" + "mask/p43.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/p44", tempPath + @"\" + "mask/p44.jpg", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/p45", tempPath + @"\" + "mask/p45.jpg", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/p46", tempPath + @"\" + "mask/p46.jpg", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/color1", tempPath + @"\" + "mask/color1.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/color2", tempPath + @"\" + "mask/color2.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/c32", tempPath + @"\" + "mask/c32.jpg", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/c33", tempPath + @"\" + "mask/c33.jpg", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/mask35", tempPath + @"\" + "mask/mask35.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/l1", tempPath + @"\" + "mask/l1.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/l2", tempPath + @"\" + "mask/l2.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/l3", tempPath + @"\" + "mask/l3.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/color3", tempPath + @"\" + "mask/color3.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/Background7", tempPath + @"\" + "mask/Background7.jpg", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/m7it", tempPath + @"\" + "mask/m7it.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/m1", tempPath + @"\" + "mask/m1.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/m8", tempPath + @"\" + "mask/m8.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/texture_5", tempPath + @"\" + "mask/texture_5.gif", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/Dots", tempPath + @"\" + "mask/Dots.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/water", tempPath + @"\" + "mask/water.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/Dots2", tempPath + @"\" + "mask/Dots2.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/stripe3", tempPath + @"\" + "mask/stripe3.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/rain", tempPath + @"\" + "mask/rain.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/rain2", tempPath + @"\" + "mask/rain2.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/rain3", tempPath + @"\" + "mask/rain3.png", true);
                    File.Copy(imageMagickLocation + @"\" + "mask/rain4", tempPath + @"\" + "mask/rain4.png", true);
                    // The loop bounds are inclusive: frame201 to frame217 is 17 files, sp406 to
                    // sp414 is 9, Edge1 to Edge5 is 5, ART1 to ART22 is 22, Abstract1 to Abstract4
                    // is 4, texture1 is a single file, and mask1 to mask7 is 7. Each group adds
                    // its own fixed extension.
                    for (int i = 201; i <= 217; i++)
                    {
                        File.Copy(imageMagickLocation + @"\" + "mask/frame" + i, tempPath + @"\" + "mask/frame" + i + ".png", true);
                    }

                    for (int i = 406; i <= 414; i++)
                    {
                        File.Copy(imageMagickLocation + @"\" + "mask/sp" + i, tempPath + @"\" + "mask/sp" + i + ".png", true);
                    }
                    for (int i = 1; i <= 5; i++)
                    {
                        File.Copy(imageMagickLocation + @"\" + "mask/Edge" + i, tempPath + @"\" + "mask/Edge" + i + ".png", true);
                    }
                    for (int i = 1; i <= 22; i++)
                    {
                        File.Copy(imageMagickLocation + @"\" + "mask/ART" + i, tempPath + @"\" + "mask/ART" + i + ".jpg", true);
                    }
                    for (int i = 1; i <= 4; i++)
                    {
                        File.Copy(imageMagickLocation + @"\" + "mask/Abstract" + i, tempPath + @"\" + "mask/Abstract" + i + ".png", true);
                    }
                    for (int i = 1; i <= 1; i++)
                    {
                        File.Copy(imageMagickLocation + @"\" + "mask/texture" + i, tempPath + @"\" + "mask/texture" + i + ".jpg", true);
                    }
                    for (int i = 1; i <= 7; i++)
                    {
                        File.Copy(imageMagickLocation + @"\" + "mask/mask" + i, tempPath + @"\" + "mask/mask" + i + ".jpg", true);
                    }

                }


                // Images are handled one at a time, in list order. OutputFileName and
                // IsFileConverted are set before EndProgressCallback, so the refresh it triggers
                // already shows the result.
                foreach (var image in images)
                {
                    StartProgressCallback(image);

                    // CartoonizeImage gets the staged temp folder and the IM folder, and returns a
                    // file name that is then joined to outFolder with a backslash.
                    string outimage = CartoonizeHelper.CartoonizeImage(image, tempPath, image.ActualFilePath, outFolder, effectType, imageMagickLocation);



                    Thread.Sleep(1000);
                    image.OutputFileName = outFolder + @"\" + outimage;
                    image.IsFileConverted = true;
                    EndProgressCallback(image);
                }
                // Pause after the last image before the finally block deletes the staged files.
                Thread.Sleep(500);

            }
            finally
            {
                // The recursive delete removes the staged files. Any exception is swallowed, and
                // in that case the temp folder is left behind.
                try
                {
                    Directory.Delete(tempPath, true);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Depth-first copy: each subfolder is recreated under target and filled first, then the
        /// files at this level are copied. CopyTo without overwrite throws IOException if a file of
        /// the same name already exists in target.
        /// </summary>
        public static void CopyFilesRecursively(DirectoryInfo source, DirectoryInfo target)
        {
            foreach (DirectoryInfo dir in source.GetDirectories())
                CopyFilesRecursively(dir, target.CreateSubdirectory(dir.Name));
            foreach (FileInfo file in source.GetFiles())
                file.CopyTo(Path.Combine(target.FullName, file.Name));
        }

        private string GetImageMagickExecutablePath()
        {
            // The folder is found from the location of the assembly that holds this window, not
            // from the working directory.
            string baseDir = Path.GetDirectoryName(Assembly.GetAssembly(this.GetType()).Location);
            return Path.Combine(baseDir, "IM");
        }

        private string GetGmicExecutablePath()
        {
            // PROCESSOR_ARCHITEW6432 is set only for a 32-bit process running on 64-bit Windows.
            // In every other case the variable is empty and C32 is chosen.
            bool isOS64Bit = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"));
            string baseDir = Path.GetDirectoryName(Assembly.GetAssembly(this.GetType()).Location);
            return Path.Combine(baseDir, isOS64Bit ? "C64" : "C32");
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            // The configured setting is passed to Process.Start, and the shell opens it with its
            // default handler. This click handler and the six like it that follow all work this
            // way.
            System.Diagnostics.Process.Start(Settings.Default.HomeUrl);
        }

        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Settings.Default.BuyNowUrl);
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow about = new AboutWindow();
            about.ShowDialog();
        }

        private void btnSupport_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Settings.Default.SupportUrl);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Settings.Default.HelpUrl);
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Settings.Default.UpdateUrl);
        }

        private void button_premium_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Settings.Default.PremiumUrl);
        }

        private void itoon_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Settings.Default.itoonUrl);
        }

        /// <summary>
        /// Opens the editor for the clicked row. The wait text is shown first, an AboutWindow is
        /// shown and closed at once, and then the row's ImageFile is taken from the button's
        /// DataContext.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            progressbartext1.Visibility = Visibility.Visible;
            progressbartext1.Text = "\r\n Your image will be opened in a few seconds.\r\n Wait please... \r\n ";
            AboutWindow about = new AboutWindow();
            about.Show();
            about.Close();
            Button button = sender as Button;
            if (sender == null) return;
            // DataContext is the ImageFile of the row the button belongs to. A non-ImageFile
            // context returns here with the wait text still showing.
            ImageFile image = button.DataContext as ImageFile;
            if (image == null) return;
            ImageEditor window = new ImageEditor(image);
            // ImageEditor opens modally and its result is ignored; the wait text is hidden only
            // after it closes.
            if (window.ShowDialog() == true)
            {

            }
            progressbartext1.Visibility = Visibility.Collapsed;
        }

        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void OnOpenFileClick(object sender, RoutedEventArgs e)
        {
            // The cast throws if sender is not a Button or its DataContext is not an ImageFile.
            // OutputFileName is set by ProcessImages once the row's image has been converted.
            ImageFile image = (ImageFile)((Button)sender).DataContext;
            string url = image.OutputFileName;
            System.Diagnostics.Process.Start(url);
            // Hides the wait text that Button_Click_1 may have left showing.
            progressbartext1.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Saves the chosen folder in fileSetting.txt under the machine-level TEMP variable, not
        /// the user's. If that variable is missing, the null is joined as an empty string and the
        /// path starts at the root of the current drive. The file is overwritten each time with the
        /// path alone, with no newline.
        /// </summary>
        public void CreateOutputPathSelected(string selectedPath)
        {
            string path = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine) + @"\" + "CartoonArtBatch" + @"\" + "OutputPath" + @"\";

            // CreateDirectory also creates the missing parent CartoonArtBatch folder.
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            string pathFilename = path + "fileSetting" + ".txt";

            using (StreamWriter sw = new StreamWriter(pathFilename, false))
            {
                sw.Write(selectedPath);
            }
        }
        /// <summary>
        /// Reads the file written by CreateOutputPathSelected. It returns an empty string when the
        /// folder or file is missing, and null when the file is empty, because ReadLine returns
        /// null at end of file. Both callers check the result with IsNullOrWhiteSpace.
        /// </summary>
        public string ReadOutputPathSelected()
        {
            string selectedExePath = "";
            string path = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine) + @"\" + "CartoonArtBatch" + @"\" + "OutputPath" + @"\";
            if (Directory.Exists(path))
            {
                string pathFilename = path + "fileSetting" + ".txt";
                if (File.Exists(pathFilename))
                {
                    using (StreamReader sr = new StreamReader(pathFilename))
                    {
                        // Only the first line is read, which matches the single path written
                        // without a newline.
                        selectedExePath = sr.ReadLine();
                    }
                }
            }
            return selectedExePath;
        }

    }
}

/*
 * Lets the user build a list of PDF files in a data grid, choose an output folder and convert each
 * selected file on a background task to Word, RTF, text, OCR text or TIFF, as chosen by each
 * file's output index. Button_Click copies the list and hands it to ProcessPdfFiles, which calls a
 * start callback, ConvertPdf and an end callback for each selected file in order. The start
 * callback launches StartProgressBar, a second task that keeps stepping that row's progress bar
 * through the dispatcher until the file's Progress reaches 85. ConvertPdf picks one converter per
 * file: the PdfFocus library, the native pdf.dll text functions, ConverterWrapper with helper
 * files unpacked into a temporary folder, or OcrConverter. The registration state read from Secure
 * decides whether whole documents or pages one and two are converted, and whether a trial notice
 * and the register dialog follow the batch.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Windows.Controls;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows.Input;
using System.Text;
using SautinSoft;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
using Cartoonizer.ToolsLib;

namespace PdfToWordConverter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Bounds saved when btnMaximize_Click expands the window and restored on its next press;
        /// the value only matters while isMaximized is true.
        /// </summary>
        Rect defaultRect;
        /// <summary>
        /// Backing list of the data grid. The grid does not see edits to a plain List, so every
        /// change here is followed by datagrid.Items.Refresh().
        /// </summary>
        List<PdfFile> _pdfFiles;

        /// <summary>
        /// Converts a whole PDF to a text file; ConvertPdf uses it for output index 4.
        /// </summary>
        [DllImport("pdf.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PDF2TXT(string pdfFileName, string txtFileName);

        /// <summary>
        /// Page-range form of PDF2TXT, used for output index 3: ConvertPdf passes pages 0 to 0 when
        /// registered and 0 to 2 in trial, with empty passwords.
        /// </summary>
        [DllImport("pdf.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PDF2TXTEx(
                   string lpPDFName,     // long filename of PDF-file
                   string lpTXTName,    // long filename of TXT-file
                   int iFirstPage,		// first page for convertation
                   int iLastPage,		// last page for convertation
                   string ownerPWD,
                   string userPWD
            );

        /// <summary>
        /// ConvertPdf calls this and the three setters below before each PDF2TXT or PDF2TXTEx call,
        /// so every text conversion starts from the same settings.
        /// </summary>
        [DllImport("pdf.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern void SetPageSeparator(string pageSeparator);

        [DllImport("pdf.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern void PDF2TXTSetLicenseCode(string strLicenseKey);

        [DllImport("pdf.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern void SetGetDocumentSummary(bool isGetSummary);

        [DllImport("pdf.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetTXTFormat(int formatTXTFile);

        public MainWindow()
        {
            // The list exists before InitializeComponent, so Window_Loaded can bind it to the
            // grid.
            _pdfFiles = new List<PdfFile>();
            InitializeComponent();
        }
        /// <summary>
        /// Set only by btnMaximize_Click. The window is resized by hand rather than through
        /// WindowState, so this flag is what tells the two states apart.
        /// </summary>
        private bool isMaximized = false;

        /// <summary>
        /// Hooks the title drag and binds the grid. A Trial or Expired state shows the register
        /// dialog. The dialog's result is not used: Secure.Instance is read again afterwards, and a
        /// state still Expired closes the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // get the title bar element
            FrameworkElement title = (FrameworkElement)this.FindName("PART_Title");

            // Column 2 of the header button grid starts at zero width; btnMaximize_Click swaps the
            // widths of columns 1 and 2 on each toggle.
            gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);

            if (null != title)
            {
                // add the event handler
                title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            }

            datagrid.ItemsSource = _pdfFiles;

            if (Secure.Instance.IsRegistered == ApplicationStat.Trial || Secure.Instance.IsRegistered == ApplicationStat.Expired)
            {
                Register register = new Register(null);
                if (register.ShowDialog() == true)
                {
                }
                if (Secure.Instance.IsRegistered == ApplicationStat.Expired)
                {
                    this.Close();
                }
            }

            // The trial label shows for every state except Registered, including a Trial that was
            // not upgraded in the dialog.
            lblTrialProduct.Visibility = (Secure.Instance.IsRegistered == ApplicationStat.Registered) ? Visibility.Collapsed : Visibility.Visible;
        }

        // the MouesLeftButtonDown event handler for the draggable header
        void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // calling the dragmove method
            this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (!isMaximized)
            {
                // Width and height come from RestoreBounds, but the position comes from the
                // current Left and Top.
                defaultRect = new Rect(this.Left, this.Top, this.RestoreBounds.Width, this.RestoreBounds.Height);
                // The work area leaves out the taskbar, so the window covers the screen without
                // hiding it.
                this.Width = SystemParameters.WorkArea.Width;
                this.Height = SystemParameters.WorkArea.Height;
                this.Left = SystemParameters.WorkArea.Left;
                this.Top = SystemParameters.WorkArea.Top;
                isMaximized = true;

                gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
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

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnClearList_Click(object sender, RoutedEventArgs e)
        {
            // A batch that is running converts its own copy, so clearing here does not stop it;
            // its final reset loop then walks this emptied list.
            _pdfFiles.Clear();
            datagrid.Items.Refresh();
        }

        private void btnRemoveFile_Click(object sender, RoutedEventArgs e)
        {
            // The grid is refreshed only after the loop, so removing from the source list does not
            // change SelectedItems while it is being enumerated.
            foreach (var file in datagrid.SelectedItems)
            {
                _pdfFiles.Remove((PdfFile)file);
            }
            datagrid.Items.Refresh();
        }

        private void btnAddFiles_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            StringBuilder sb = new StringBuilder();


            sb.Append("PDF Files (*.pdf)|*.pdf");

            dlg.Filter = sb.ToString();
            dlg.FilterIndex = 5;
            dlg.Multiselect = true;


            if (dlg.ShowDialog() == true)
            {
                foreach (var fileName in dlg.FileNames)
                {

                    // Nothing checks for duplicates, so picking a listed file again adds a second
                    // row that is converted again.
                    _pdfFiles.Add(GetPdfFromFile(fileName));
                }
            }

            datagrid.Items.Refresh();
        }

        /// <summary>
        /// Builds a grid row from a path. The length is read from disk now; SizeInBytes later sets
        /// the progress tick interval, and Size is its text form. New rows start with output index
        /// 0 and are selected.
        /// </summary>
        private PdfFile GetPdfFromFile(string s)
        {
            // FileInfo.Length throws if the file is missing when this runs.
            long size = new System.IO.FileInfo(s).Length;

            return new PdfFile
            {
                ImagePath = s,
                FileName = Path.GetFileName(s),
                Size = FileUtil.bytesToSize(size, 2),
                SizeInBytes = size,
                OutType = 0,
                IsSelected = true,
            };
        }

        private void datagrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Column 1 takes whatever width is left after 447 pixels; for example, a grid 900 wide
            // gives it 453.
            datagrid.Columns[1].Width = e.NewSize.Width - 447;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Uses the WinForms folder picker; the text box changes only on OK, so cancelling
            // keeps the previous folder.
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                txtOutputPath.Text = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// Checks the output folder first, then that the list is not empty. Only then does it start
        /// the batch task, so the UI thread stays free to run the progress updates the task posts.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtOutputPath.Text))
            {
                MessageBox.Show("Please select output path first.");
            }
            else if (_pdfFiles.Count == 0)
            {
                MessageBox.Show("Please Add PDF File First.");
            }
            else
            {
                // Read here on the UI thread, because the task must not touch the text box.
                var outFolder = txtOutputPath.Text;
                // A copy is converted, so clearing or removing files during the run does not
                // change the list being enumerated. It is taken here, on the thread that changes
                // the list.
                var pdfFiles = new List<PdfFile>(_pdfFiles);

                Task.Factory.StartNew(() =>
                {
                    bool failed = false;
                    try
                    {

                        // The three lambdas are, in order, the per-file start, end and ask-for-OCR
                        // callbacks of ProcessPdfFiles; all of them run on this task's thread.
                        this.ProcessPdfFiles(pdfFiles, outFolder, pdfFile =>
                        {
                            // StartProgressBar starts its own task and returns at once, so
                            // ProcessPdfFiles moves on to ConvertPdf while the bar keeps ticking.
                            this.StartProgressBar(pdfFile, () =>
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // ContainerFromItem returns null when the row has no generated
                                    // container, and then this tick updates nothing.
                                    Microsoft.Windows.Controls.DataGridRow row = (Microsoft.Windows.Controls.DataGridRow)datagrid.ItemContainerGenerator.ContainerFromItem(pdfFile);
                                    if (null != row)
                                    {
                                        ContentPresenter presenter = datagrid.Columns[4].GetCellContent(row) as ContentPresenter;
                                        ProgressBar progressBar = presenter.ContentTemplate.FindName("progress1", presenter) as ProgressBar;
                                        // A bar still at zero is on its first tick, so this is
                                        // where the row's bar becomes visible.
                                        if (progressBar.Value == 0)
                                        {
                                            pdfFile.IsVisible = true;
                                            progressBar.SetValue(ProgressBar.VisibilityProperty, System.Windows.Visibility.Visible);
                                        }
                                        // Each tick adds 6. StartProgressBar stops once Progress
                                        // reaches 85: starting at 0, that is 90 after 15 ticks, if
                                        // each posted update lands before the next check.
                                        pdfFile.Progress += 6;
                                        progressBar.Value += 6;
                                    }
                                }));
                            });
                        }, pdfFile =>
                            {

                                // The end callback sets Progress to 100 before looking for the
                                // row, so the ticking loop stops even when the row has no
                                // container.
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    pdfFile.Progress = 100;
                                    Microsoft.Windows.Controls.DataGridRow row = (Microsoft.Windows.Controls.DataGridRow)datagrid.ItemContainerGenerator.ContainerFromItem(pdfFile);
                                    if (null != row)
                                    {

                                        ContentPresenter presenter = datagrid.Columns[4].GetCellContent(row) as ContentPresenter;
                                        ProgressBar progressBar = presenter.ContentTemplate.FindName("progress1", presenter) as ProgressBar;

                                        pdfFile.Progress += 100;
                                        progressBar.Value += 100;

                                        // Hides the shared status text that StartProgressBar keeps
                                        // showing.
                                        progressbartext.Visibility = System.Windows.Visibility.Hidden;
                                    }

                                }));
                            }, pdfFile =>
                            {

                                // Stopped pauses ticking in StartProgressBar while the question is
                                // open. UseOcr records the answer.
                                pdfFile.Stopped = true;
                                // Runs on the batch task and blocks it, so ConvertPdf waits for
                                // the answer before choosing a converter.
                                MessageBoxResult result = MessageBox.Show("Coudn't generate document, for pdf file " + pdfFile.FileName + " doesn't contain text contents, would you like to use OCR process? with will generate plan text file", "", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (result == MessageBoxResult.Yes)
                                {
                                    pdfFile.UseOcr = true;
                                }
                                pdfFile.Stopped = false;
                            });
                    }
                    catch (Exception er)
                    {
                        // Any exception ends the remaining files of the batch; its message is
                        // shown from the background thread, and no success follows it.
                        failed = true;
                        MessageBox.Show(er.Message);
                    }

                    // Runs on the UI thread after the batch either finishes or fails.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (failed)
                        {
                            progressbartext.Visibility = System.Windows.Visibility.Hidden;
                        }
                        else if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                        {
                            MessageBox.Show("Converted successfully!", "Success ", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            progressbartext.Visibility = System.Windows.Visibility.Hidden;
                        }
                        else
                        {
                            // The trial notice says two pages per file; this matches the page
                            // limits ConvertPdf passes for the paged outputs.
                            MessageBox.Show("Converted successfully!\r\n \r\nYou are using a Trial version, please note that only two pages of each file was converted.\r\n \r\n", "Trial Version", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            progressbartext.Visibility = System.Windows.Visibility.Hidden;

                            // The register dialog follows every trial batch; as in Window_Loaded,
                            // its result is not used.
                            Register register = new Register(null);
                            if (register.ShowDialog() == true)
                            {
                            }
                        }

                        // Resets the current list, not the copy that was converted, so rows added
                        // during the run are reset too.
                        foreach (var pdfFile in _pdfFiles)
                        {
                            pdfFile.IsVisible = false;
                            pdfFile.Progress = 0;
                        }

                        datagrid.Items.Refresh();
                    }));
                });
            }
        }

        /// <summary>
        /// Loops on its own task, reading Progress and Stopped, which the UI thread and the batch
        /// task write. While Stopped is set it skips the tick but keeps sleeping, so ticking
        /// resumes after the OCR question. The delay is one millisecond per 2000 bytes with a floor
        /// of 100: a 1,000,000-byte file waits 500 ms, and a 50,000-byte file gets 25, raised to
        /// 100.
        /// </summary>
        private void StartProgressBar(PdfFile pdfFile, Action StartProgressCallback)
        {
            Task.Factory.StartNew(() =>
            {
                while (pdfFile.Progress < 85)
                {
                    if (!pdfFile.Stopped)
                    {
                        StartProgressCallback.Invoke();

                        // Invoke is synchronous, so this loop waits until the UI thread has shown
                        // the status text.
                        progressbartext.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            progressbartext.Visibility = Visibility.Visible;
                            progressbartext.Text = "\r\n Conversion in progress. Waiting please...\r\n Please note that the time required for this operation depends on the file size. \r\n ";
                        }));
                    }
                    Thread.Sleep(Math.Max((int)(pdfFile.SizeInBytes / 2000), 100));
                }

            });
        }

        /// <summary>
        /// Runs on the batch task. It creates two temporary folders with random names, unpacks the
        /// helper files, and converts the selected files one by one in list order. An exception
        /// from ConvertPdf skips that file's end callback and the rest of the batch, and it reaches
        /// Button_Click after the folders are deleted.
        /// </summary>
        public void ProcessPdfFiles(List<PdfFile> pdfFiles, string outFolder
                        , Action<PdfFile> StartProgressCallback
                        , Action<PdfFile> EndProgressCallback
                        , Action<PdfFile> AskUsingOcr)
        {
            var executablePath = ConverterWrapper.GetExecutablePath();
            // GetRandomFileName returns a name with an extension; dropping the extension leaves a
            // plain random folder name under the temp path.
            string tempPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));

            var ocrExeFilePath = OcrConverter.GetExecutablePath();
            string ocrTempPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));

            try
            {
                System.IO.Directory.CreateDirectory(tempPath);
                System.IO.Directory.CreateDirectory(tempPath + "\\encoding");
                System.IO.Directory.CreateDirectory(ocrTempPath);
                System.IO.Directory.CreateDirectory(ocrTempPath + "\\tessdata");

                // If convert.exe already sits in executablePath, nothing is copied and tempPath
                // holds only the empty encoding folder.
                if (!File.Exists(executablePath + "\\convert.exe"))
                {
                    // Overwrite is allowed, but the folder is new each run, so no earlier copy is
                    // there.
                    File.Copy(executablePath + "\\convert.deb", tempPath + "\\convert.exe", true);
                    File.Copy(executablePath + "\\convert1.deb", tempPath + "\\config.ini", true);
                    File.Copy(executablePath + "\\converter.deb", tempPath + "\\pvsdk.ini", true);
                    File.Copy(executablePath + "\\1.deb", tempPath + "\\cimage.dll", true);
                    File.Copy(executablePath + "\\2.deb", tempPath + "\\msvcp6011.dll", true);
                    File.Copy(executablePath + "\\3.deb", tempPath + "\\pdf2doc.dll", true);
                    CopyFilesRecursively(new DirectoryInfo(executablePath + "\\encoding"), new DirectoryInfo(tempPath + "\\encoding"));
                }

                // Unpacks the OCR helper and its tessdata folder into the second temporary folder.
                if (!File.Exists(ocrExeFilePath + "convert.exe"))
                {
                    File.Copy(ocrExeFilePath + "\\convert.deb", ocrTempPath + "\\convert.exe", true);
                    CopyFilesRecursively(new DirectoryInfo(ocrExeFilePath + "\\tessdata"), new DirectoryInfo(ocrTempPath + "\\tessdata"));
                }

                foreach (PdfFile pdfFile in pdfFiles)
                {
                    // Unselected rows are skipped and get no callbacks.
                    if (pdfFile.IsSelected)
                    {
                        StartProgressCallback(pdfFile);

                        this.ConvertPdf(pdfFile, pdfFile.ActualFilePath, outFolder, tempPath, ocrTempPath, AskUsingOcr);

                        EndProgressCallback(pdfFile);
                    }
                }
            }
            finally
            {
                // Each delete has its own try, so a failure on the OCR folder still lets the other
                // folder be deleted. It also lets any exception from the loop propagate unchanged.
                try
                {
                    System.IO.Directory.Delete(ocrTempPath, true);
                }
                catch (Exception er) { }
                try
                {
                    System.IO.Directory.Delete(tempPath, true);
                }
                catch (Exception er) { }
            }
            // Reached only when the loop ends without an exception.
            Thread.Sleep(500);
        }

        /// <summary>
        /// Depth-first: subfolders are created in the target and filled before the files at this
        /// level are copied. CopyTo does not overwrite and throws on an existing name, so the
        /// target should start empty, as the fresh temporary folders here do.
        /// </summary>
        public static void CopyFilesRecursively(DirectoryInfo source, DirectoryInfo target)
        {
            foreach (DirectoryInfo dir in source.GetDirectories())
                CopyFilesRecursively(dir, target.CreateSubdirectory(dir.Name));
            foreach (FileInfo file in source.GetFiles())
                file.CopyTo(Path.Combine(target.FullName, file.Name));
        }

        /// <summary>
        /// Converts one file into outPath under its base name with a new extension, so two inputs
        /// with the same name from different folders map to the same output name. A PDF with zero
        /// pages writes nothing.
        /// </summary>
        private void ConvertPdf(PdfFile pdfFile, string imagePath, string outPath, string tempPath, string ocrTempPath, Action<PdfFile> askUsingOcr)
        {
            SautinSoft.PdfFocus f = new SautinSoft.PdfFocus();
            f.Serial = "YOUR-PDFFOCUS-SERIAL";

            f.OpenPdf(pdfFile.ActualFilePath);

            string fileName = string.Empty;
            if (f.PageCount > 0)
            {
                // OutType is the SelectedIndex of the Output combo box, so the values follow its
                // item order: 0 Word, 1 Word alternative, 2 RTF, 3 layout text, 4 plain text, 5
                // alternative text, 6 OCR, 7 TIFF. Reordering the items changes which branch runs.
                // A PDF without text (a scan) gives no document: it is read by OCR if the user agrees.
                pdfFile.UseOcr = false;
                // Output indexes 6 and 7 skip the text check, because OCR and TIFF do not need
                // text content.
                if (pdfFile.OutType < 6 && f.ToText().Trim().Length == 0)
                {
                    askUsingOcr(pdfFile);
                    // On No, nothing is written for this file.
                    if (!pdfFile.UseOcr)
                        return;
                }

                // A Yes answer overrides the chosen output index, and the OCR converter writes
                // into outPath instead.
                if (pdfFile.UseOcr)
                {
                    OcrConverter.Convert(ocrTempPath, pdfFile.ActualFilePath, outPath);
                }
                else if (pdfFile.OutType == 1)
                {
                    fileName = Path.GetFileNameWithoutExtension(pdfFile.ActualFilePath) + ".doc";

                    if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                    {
                        f.ToWord(Path.Combine(outPath, fileName));
                    }
                    else
                    {
                        // In trial, PdfFocus writes pages 1 to 2.
                        f.ToWord(Path.Combine(outPath, fileName), 1, 2);
                    }
                }
                else if (pdfFile.OutType == 0)
                {
                    fileName = Path.GetFileNameWithoutExtension(pdfFile.ActualFilePath) + ".doc";
                    if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                    {
                        // The bool passed to ConverterWrapper is false when registered and true
                        // otherwise; the RTF branch follows the same rule.
                        ConverterWrapper.ConvertFile(pdfFile.ActualFilePath, Path.Combine(outPath, fileName), false, tempPath);
                    }
                    else
                    {
                        ConverterWrapper.ConvertFile(pdfFile.ActualFilePath, Path.Combine(outPath, fileName), true, tempPath);
                    }
                }
                else if (pdfFile.OutType == 2)
                {
                    fileName = Path.GetFileNameWithoutExtension(pdfFile.ActualFilePath) + ".rtf";

                    if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                    {
                        ConverterWrapper.ConvertFile(pdfFile.ActualFilePath, Path.Combine(outPath, fileName), false, tempPath);
                    }
                    else
                    {
                        ConverterWrapper.ConvertFile(pdfFile.ActualFilePath, Path.Combine(outPath, fileName), true, tempPath);
                    }
                }
                else if (pdfFile.OutType == 3)
                {
                    fileName = Path.GetFileNameWithoutExtension(pdfFile.ActualFilePath) + ".txt";
                    if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                    {
                        PDF2TXTSetLicenseCode("YOUR-PDF2TXT-LICENSE-CODE");
                        SetTXTFormat(1);
                        SetGetDocumentSummary(false);
                        SetPageSeparator("Page ");
                        // Pages 0 to 0 here and 0 to 2 in trial are the only difference between
                        // the two branches.
                        PDF2TXTEx(pdfFile.ActualFilePath, Path.Combine(outPath, fileName), 0, 0, "", "");
                    }
                    else
                    {
                        PDF2TXTSetLicenseCode("YOUR-PDF2TXT-LICENSE-CODE");
                        SetTXTFormat(1);
                        SetGetDocumentSummary(false);
                        SetPageSeparator("Page ");
                        PDF2TXTEx(pdfFile.ActualFilePath, Path.Combine(outPath, fileName), 0, 2, "", "");
                    }
                }
                else if (pdfFile.OutType == 4)
                {
                    fileName = Path.GetFileNameWithoutExtension(pdfFile.ActualFilePath) + ".txt";
                    if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                    {
                        PDF2TXTSetLicenseCode("YOUR-PDF2TXT-LICENSE-CODE");
                        SetTXTFormat(1);
                        SetGetDocumentSummary(false);
                        SetPageSeparator("Page ");
                        PDF2TXT(pdfFile.ActualFilePath, Path.Combine(outPath, fileName));
                    }
                    else
                    {
                        PDF2TXTSetLicenseCode("YOUR-PDF2TXT-LICENSE-CODE");
                        SetTXTFormat(1);
                        SetGetDocumentSummary(false);
                        SetPageSeparator("Page ");
                        PDF2TXT(pdfFile.ActualFilePath, Path.Combine(outPath, fileName));
                    }
                }
                else if (pdfFile.OutType == 5)
                {
                    fileName = Path.GetFileNameWithoutExtension(pdfFile.ActualFilePath) + ".txt";
                    if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                    {
                        f.ToText(Path.Combine(outPath, fileName));
                    }
                    else
                    {
                        f.ToText(Path.Combine(outPath, fileName), 1, 2);
                    }
                }
                else if (pdfFile.OutType == 6) // OCR
                {
                    OcrConverter.Convert(ocrTempPath, pdfFile.ActualFilePath, outPath);
                }

                else if (pdfFile.OutType == 7)  // Tiff
                {
                    // Rendering runs at 300 dpi; registered and trial runs make the same call.
                    f.ImageOptions.Dpi = 300;
                    fileName = Path.GetFileNameWithoutExtension(pdfFile.ActualFilePath) + ".tiff";
                    if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
                    {
                        f.ToMultipageTiff(Path.Combine(outPath, fileName));
                    }
                    else
                    {

                        f.ToMultipageTiff(Path.Combine(outPath, fileName));
                    }
                }

                // Waits one second after each file that reached a converter; an empty PDF or a No
                // answer to OCR returns earlier without it.
                Thread.Sleep(1000);
            }
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            // Opens the configured address with the shell's default handler; the link buttons
            // below do the same with their own settings.
            System.Diagnostics.Process.Start(Properties.Settings.Default.HomeUrl);
        }

        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Properties.Settings.Default.BuyNowUrl);
        }

        private void btnSupport_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Properties.Settings.Default.SupportUrl);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Properties.Settings.Default.HelpUrl);
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            // Modal: the main window is blocked until the About window closes.
            AboutWindow about = new AboutWindow();
            about.ShowDialog();
        }
    }
}

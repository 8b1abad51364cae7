/*
 * Hosts the image editor's main panel. It fills the clip-art menus and effect button lists from
 * embedded resources, turns effect clicks into numbered conversions, and keeps the canvas showing
 * each result. A conversion copies the current input file (lastApply) to a new temp file and
 * stages the external tool files once. It then runs CartoonizeHelper on a worker task while a
 * second task polls progress, and afterwards swaps the canvas background and runs DoAction on the
 * UI thread. Opening a file, cartoonizing, flattening and unregistered saving each set lastApply
 * to a file that later conversions read, and lastOpened blocks most conversions until an image is
 * open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Cartoonizer.ToolsLib;
using Cartoonizer.ToolsLib.Designer;
using Microsoft.Win32;
using System.ComponentModel;
using Facebook;
using System.Threading.Tasks;
using System.Threading;

namespace FXCartoonizer.View
{
    public partial class MainControl : UserControl
    {
        public static string FFMPEG_EXE_NAME = "ffmpeg.exe";
        public static string CONVERT_EXE_NAME = "ct.exe";
        /// <summary>
        /// Static, so staging happens at most once per process for every instance of the control.
        /// InitCartoonizer sets it to true only after it finds or completes a full copy of the tool
        /// files, and nothing shown resets it.
        /// </summary>
        public static bool IS_INITIALIZED = false;

        private static string _mainExecutablesPath;
        /// <summary>
        /// Staging folder for the external tools, passed to CartoonizeHelper.CartoonizeImage as its
        /// first argument. It stays null until InitCartoonizer sets it to the FMainExecutablesPath
        /// folder under the user's temp directory. InitCartoonizer repeats the assignment on each
        /// call until IS_INITIALIZED is true.
        /// </summary>
        public static string MainExecutablesPath
        {
            get { return _mainExecutablesPath; }
            set { _mainExecutablesPath = value; }
        }
        private static string _mainExecutablesPath1;
        /// <summary>
        /// Root under which conversion temp files live, in its FXCartoonizer\tempfiles subfolder.
        /// ShowOpenDialog sets it to Path.GetTempPath() from a worker task, which ends with a
        /// separator, so plain concatenation works. Until then it is null, and string concatenation
        /// treats null as empty, so paths built from it are relative to the current directory.
        /// </summary>
        public static string MainExecutablesPath1
        {
            get { return _mainExecutablesPath1; }
            set { _mainExecutablesPath1 = value; }
        }
        /// <summary>
        /// Input file of the next conversion: ApplyEffect always copies this file and never changes
        /// it. ShowOpenDialog points it at the opened or resized image. The save, cartoonize and
        /// flatten handlers point it at a fresh export of the canvas.
        /// </summary>
        private string lastApply = string.Empty;
        /// <summary>
        /// Null until ShowOpenDialog's worker task has loaded an image. The effect buttons, reset
        /// and undo check it before converting, so they do nothing before the first open.
        /// </summary>
        private string lastOpened = null;
        /// <summary>
        /// One login dialog kept for the control's lifetime, so after a successful login, later
        /// shares skip the dialog while IsLoggedIn stays true.
        /// </summary>
        FacebookLogin fbLogin = new FacebookLogin();
        /// <summary>
        /// Written by btnShare_Click just before the background worker starts, and read by
        /// worker_DoWork on the worker thread. The methods that declare a local of the same name
        /// write only that local, never this field.
        /// </summary>
        string tempSForUpload = "";

        public MainControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each tool toggle button carries the name of a ToolType member in its Tag. Enum.Parse is
        /// case-sensitive here and throws ArgumentException for a name that is not a member, so the
        /// Tag text must match exactly.
        /// </summary>
        private void btnTool_Click(object sender, RoutedEventArgs e)
        {
            drawingCanvas.Tool = (ToolType)Enum.Parse(typeof(ToolType), ((ToggleButton)sender).Tag.ToString());
        }

        /// <summary>
        /// The slider value is twice the zoom percentage. Value 250 gives Math.Round(125) = 125, so
        /// ActualScale is 1.25 and the label reads 125%. Math.Round rounds half to even by default,
        /// so value 201 gives 100.5, which rounds to 100 and a scale of 1.0.
        /// </summary>
        private void zoomControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            drawingCanvas.ActualScale = Math.Round(e.NewValue / 2) / 100;

            // The label is written only once zoomText exists; while it is still null, the scale is
            // set and the label is left alone.
            if (zoomText != null)
                zoomText.Text = string.Format("{0}%", Math.Round(e.NewValue / 2, 0));
        }

        /// <summary>
        /// Every slider change sends all five values together, so the canvas always receives a
        /// complete set rather than only the value that moved. Slider_ValueChanged_1 and
        /// sliderC_ValueChanged use the same body.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int rValue = (int)slider1.Value;
            int gValue = (int)slider2.Value;
            int bValue = (int)slider3.Value;
            // The cast binds before the division, so the value is truncated first and then halved
            // with integer division: 75.8 becomes 75, then 37. Negative values truncate toward
            // zero, so -75.8 becomes -75, then -37.
            int brightness = (int)sliderB.Value / 2;
            int contrast = (int)sliderC.Value;
            drawingCanvas.AdjustBrightness(brightness, contrast, rValue, gValue, bValue);
        }

        /// <summary>
        /// Opens the image picker, then reveals the apply button, the menu and the effects pin.
        /// These are shown after ShowOpenDialog returns, whether or not a file was chosen. Loading
        /// a chosen file goes on in a worker task after this point.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ShowOpenDialog();

            ApplyEffectButton1.Visibility = Visibility.Visible;
            Menu.Visibility = Visibility.Visible;
            effectsPanelPin.Visibility = Visibility.Visible;


        }

        /// <summary>
        /// Builds the clip-art menus and effect button lists once the control is in the visual
        /// tree. In the designer it returns at once. WPF can raise Loaded again when the control is
        /// re-added to a tree, and each run appends another full set of items.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // FindResource searches this control, its ancestors and the application, and throws
            // ResourceReferenceKeyNotFoundException when the key is missing. That would stop the
            // whole method before any list is filled.
            var effectButtonSkin = (Style)this.FindResource("EffectsButtonSkin");

            // Relative paths under Resources. The list order is the order of items in
            // MenuClipArt1, so moving an entry moves its position in the menu.
            var items = new List<string>
            {
                "bubbles/1.png","bubbles/2.png","bubbles/3.png","bubbles/4.png","bubbles/5.png","bubbles/6.png","bubbles/7.png","bubbles/8.png","bubbles/9.png","bubbles/10.png","bubbles/11.png","bubbles/12.png","bubbles/13.png","bubbles/14.png","bubbles/15.png","bubbles/16.png","bubbles/17.png","bubbles/18.png","bubbles/19.png","bubbles/20.png","bubbles/21.png","bubbles/22.png","bubbles/23.png","bubbles/24.png","bubbles/25.png",
"bubbles/26.png","bubbles/27.png","bubbles/28.png","bubbles/29.png","bubbles/30.png","bubbles/31.png","bubbles/32.png","bubbles/33.png","bubbles/34.png","bubbles/35.png","bubbles/36.png","bubbles/37.png","bubbles/38.png","bubbles/39.png","bubbles/40.png","bubbles/41.png","bubbles/42.png","bubbles/43.png","bubbles/44.png","bubbles/45.png","bubbles/46.png","bubbles/47.png","bubbles/48.png","bubbles/49.png","bubbles/50.png","bubbles/51.png","bubbles/52.png","bubbles/53.png","bubbles/54.png","bubbles/55.png","bubbles/56.png","bubbles/57.png","bubbles/58.png","bubbles/59.png","bubbles/60.png","bubbles/61.png","bubbles/62.png","bubbles/63.png",
"bubbles/64.png","bubbles/65.png","bubbles/66.png","bubbles/67.png","bubbles/68.png","bubbles/69.png","bubbles/70.png","bubbles/71.png","bubbles/72.png","bubbles/73.png","bubbles/74.png","bubbles/75.png","bubbles/76.png","bubbles/77.png","bubbles/78.png","bubbles/79.png","bubbles/80.png","bubbles/81.png","bubbles/82.png","bubbles/83.png","bubbles/84.png","bubbles/85.png","bubbles/86.png","bubbles/87.png","bubbles/88.png","bubbles/89.png","bubbles/90.png","bubbles/91.png","bubbles/92.png","bubbles/93.png","bubbles/94.png","bubbles/95.png","bubbles/96.png","bubbles/97.png","bubbles/98.png","bubbles/99.png","bubbles/101.png","bubbles/100.png","bubbles/102.png","bubbles/103.png","bubbles/104.png",
"clouds/1.png","clouds/2.png","clouds/3.png","clouds/4.png","clouds/5.png","clouds/6.png","clouds/7.png","clouds/8.png","clouds/9.png","clouds/10.png","clouds/11.png","clouds/12.png","clouds/13.png","clouds/14.png","clouds/15.png",
"doodles/1.png","doodles/2.png","doodles/3.png","doodles/4.png","doodles/5.png","doodles/6.png","doodles/7.png","doodles/8.png","doodles/9.png","doodles/10.png","doodles/11.png","doodles/12.png","doodles/13.png","doodles/14.png","doodles/15.png","doodles/16.png","doodles/17.png","doodles/18.png","doodles/19.png","doodles/20.png","doodles/21.png","doodles/22.png","doodles/23.png","doodles/24.png","doodles/25.png","doodles/26.png",
"doodles/27.png","doodles/28.png","doodles/29.png","doodles/30.png","doodles/31.png","doodles/32.png","doodles/33.png","doodles/34.png","doodles/35.png","doodles/36.png","doodles/37.png","doodles/38.png","doodles/39.png","doodles/40.png","doodles/41.png","doodles/42.png","doodles/43.png","doodles/44.png","doodles/45.png","doodles/46.png","doodles/47.png","doodles/48.png","doodles/49.png","doodles/50.png","doodles/51.png","doodles/52.png","doodles/53.png","doodles/54.png","doodles/55.png","doodles/56.png","doodles/57.png","doodles/58.png","doodles/59.png","doodles/60.png","doodles/61.png","doodles/62.png","doodles/63.png","doodles/64.png","doodles/65.png","doodles/66.png","doodles/67.png","doodles/68.png","doodles/69.png","doodles/70.png","doodles/71.png","doodles/72.png","doodles/73.png","doodles/74.png","doodles/75.png",
"doodles/76.png","doodles/77.png","doodles/78.png","doodles/79.png","doodles/80.png","doodles/81.png","doodles/82.png","doodles/83.png","doodles/84.png","doodles/85.png","doodles/86.png","doodles/87.png","doodles/88.png","doodles/89.png","doodles/90.png","doodles/91.png","doodles/92.png","doodles/93.png","doodles/94.png","doodles/95.png","doodles/96.png","doodles/97.png","doodles/98.png","doodles/99.png","doodles/100.png"};


            // Clip-art entries are plain Image elements with no click handler of their own. Hit
            // testing is off on each image, so mouse input goes to the menu item that contains it.
            foreach (var item in items)
            {
                var im = new System.Windows.Controls.Image();
                var bi = new BitmapImage();
                bi.BeginInit();
                // Pack URI into the FXCartoonizer assembly's Resources folder, so each path must
                // match a resource compiled into that assembly. BeginInit and EndInit bracket the
                // property set, so the source is read only once UriSource is in place.
                bi.UriSource = new Uri(string.Format("pack://application:,,,/FXCartoonizer;component/Resources/{0}", item));
                bi.EndInit();
                im.Source = bi;
                im.IsHitTestVisible = false;
                im.Stretch = Stretch.Uniform;
               MenuClipArt1.Items.Add(im);
            }

            // Entries for the second menu. The loop below adds them to MenuClipArt2 in list order
            // and is otherwise the same as the first loop.
            var items1 = new List<string>
            {"dress_hat/dress.png","dress_hat/dress_02.png","dress_hat/dress_03.png","dress_hat/dress_04.png","dress_hat/dress_05.png","dress_hat/dress_06.png","dress_hat/dress_07.png","dress_hat/dress_08.png","dress_hat/dress_09.png",
"dress_hat/dress_10.png","dress_hat/dress_11.png","dress_hat/dress_12.png","dress_hat/dress_13.png","dress_hat/dress_14.png","dress_hat/dress_15.png","dress_hat/dress_16.png","dress_hat/dress_17.png","dress_hat/dress_18.png","dress_hat/dress_19.png",
"dress_hat/dress_20.png","dress_hat/dress_21.png","dress_hat/dress_22.png","dress_hat/dress_23.png","dress_hat/dress_24.png","dress_hat/dress_25.png","dress_hat/dress_26.png","dress_hat/dress_27.png","dress_hat/dress_28.png","dress_hat/dress_29.png",
"dress_hat/dress_30.png","dress_hat/dress_31.png","dress_hat/dress_32.png","dress_hat/dress_33.png","dress_hat/dress_34.png","dress_hat/dress_35.png","dress_hat/dress_36.png","dress_hat/dress_37.png","dress_hat/dress_38.png","dress_hat/dress_39.png",
"dress_hat/dress_40.png","dress_hat/dress_41.png","dress_hat/dress_42.png","dress_hat/dress_43.png","dress_hat/dress_44.png","dress_hat/dress_45.png","dress_hat/dress_46.png","dress_hat/dress_47.png","dress_hat/dress_48.png","dress_hat/dress_49.png",
"dress_hat/dress_50.png","dress_hat/dress_51.png","dress_hat/dress_52.png","dress_hat/dress_53.png","dress_hat/dress_54.png","dress_hat/dress_55.png","dress_hat/dress_56.png","dress_hat/dress_57.png","dress_hat/dress_58.png","dress_hat/dress_59.png",
"dress_hat/dress_60.png","dress_hat/dress_61.png","dress_hat/dress_62.png","dress_hat/dress_63.png","dress_hat/dress_64.png","dress_hat/dress_65.png","dress_hat/dress_66.png","dress_hat/dress_67.png","dress_hat/dress_68.png","dress_hat/dress_69.png",
"dress_hat/dress_70.png","dress_hat/dress_71.png","dress_hat/dress_72.png","dress_hat/dress_73.png","dress_hat/dress_74.png","dress_hat/dress_75.png","dress_hat/dress_76.png","dress_hat/dress_77.png","dress_hat/dress_78.png",
"eyes/eye.png","eyes/eye_02.png","eyes/eye_03.png","eyes/eye_04.png","eyes/eye_05.png","eyes/eye_06.png","eyes/eye_07.png","eyes/eye_08.png","eyes/eye_09.png","eyes/eye_10.png","eyes/eye_11.png","eyes/eye_12.png","eyes/eye_13.png","eyes/eye_14.png",
"eyes/eye_15.png","eyes/eye_16.png","eyes/eye_17.png","eyes/eye_18.png","eyes/eye_19.png","eyes/eye_20.png","eyes/eye_21.png","eyes/eye_22.png","eyes/eye_23.png","eyes/eye_24.png","eyes/eye_25.png","eyes/eye_26.png","eyes/eye_27.png",
"eyes/eye_28.png",
"eyes/eye_29.png","eyes/eye_30.png","eyes/eye_31.png","eyes/eye_32.png","eyes/eye_33.png","eyes/eye_34.png","eyes/eye_35.png","eyes/eye_36.png","eyes/eye_37.png","eyes/eye_38.png","eyes/eye_39.png","eyes/eye_40.png","eyes/eye_41.png",
 "eyes/eye_42.png","eyes/eye_43.png","eyes/eye_44.png","eyes/eye_45.png","eyes/eye_46.png","eyes/eye_47.png","eyes/eye_48.png","eyes/eye_49.png","eyes/eye_50.png","eyes/eye_51.png","eyes/eye_52.png","eyes/eye_53.png","eyes/eye_54.png","eyes/eye_55.png",
"eyes/eye_56.png","eyes/eye_57.png","eyes/eye_58.png","eyes/eye_59.png","eyes/eye_60.png","eyes/eye_61.png","eyes/eye_62.png","eyes/eye_63.png","eyes/eye_64.png","eyes/eye_65.png","eyes/eye_66.png","eyes/eye_67.png","eyes/eye_68.png","eyes/eye_69.png",
"eyes/eye_70.png","eyes/eye_71.png","eyes/eye_72.png","eyes/eye_73.png","eyes/eye_74.png","eyes/eye_75.png","eyes/eye_76.png","eyes/eye_77.png","eyes/eye_78.png","eyes/eye_79.png","eyes/eye_80.png","eyes/eye_81.png","eyes/eye_82.png","eyes/eye_83.png",
"eyes/eye_84.png","eyes/eye_85.png","eyes/eye_86.png","eyes/eye_87.png","eyes/eye_88.png","eyes/eye_89.png","eyes/eye_90.png","eyes/eye_91.png","eyes/eye_92.png","eyes/eye_93.png","eyes/eye_94.png","eyes/eye_95.png","eyes/eye_96.png","eyes/eye_97.png","eyes/eye_98.png",
"eyes/eye_99.png","eyes/eye_100.png","eyes/eye_101.png","eyes/eye_102.png","eyes/eye_103.png","eyes/eye_104.png","eyes/eye_105.png","eyes/eye_106.png","eyes/eye_107.png","eyes/eye_108.png","eyes/eye_109.png"};

            foreach (var item in items1)
            {
                var im = new System.Windows.Controls.Image();
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(string.Format("pack://application:,,,/FXCartoonizer;component/Resources/{0}", item));
                bi.EndInit();
                im.Source = bi;
                im.IsHitTestVisible = false;
                im.Stretch = Stretch.Uniform;
               MenuClipArt2.Items.Add(im);
            }

            // Entries for MenuClipArt3. The list mixes two resource folders, which appear one
            // after the other in the menu.
            var items2 = new List<string>
            {
             "gta/gta.png","gta/gta_02.png","gta/gta_03.png","gta/gta_04.png","gta/gta_05.png","gta/gta_06.png","gta/gta_07.png","gta/gta_08.png","gta/gta_09.png","gta/gta_10.png","gta/gta_11.png","gta/gta_12.png","gta/gta_13.png","gta/gta_14.png","gta/gta_15.png","gta/gta_16.png","gta/gta_17.png","gta/gta_18.png","gta/gta_19.png","gta/gta_20.png","gta/gta_21.png","gta/gta_22.png","gta/gta_23.png","gta/gta_24.png","gta/gta_25.png",
"gta/gta_26.png","gta/gta_27.png","gta/gta_28.png","gta/gta_29.png","gta/gta_30.png","gta/gta_31.png","gta/gta_32.png","gta/gta_33.png","gta/gta_34.png","gta/gta_35.png","gta/gta_36.png","gta/gta_37.png","gta/gta_38.png","gta/gta_39.png","gta/gta_40.png","gta/gta_41.png","gta/gta_42.png","gta/gta_43.png","gta/gta_44.png","gta/gta_45.png","gta/gta_46.png","gta/gta_47.png","gta/gta_48.png", "hair/hair.png",
"hair/hair_02.png","hair/hair_03.png","hair/hair_04.png","hair/hair_05.png","hair/hair_06.png","hair/hair_07.png","hair/hair_08.png","hair/hair_09.png","hair/hair_10.png","hair/hair_11.png","hair/hair_12.png","hair/hair_13.png","hair/hair_14.png","hair/hair_15.png","hair/hair_16.png","hair/hair_17.png","hair/hair_18.png","hair/hair_19.png","hair/hair_20.png","hair/hair_21.png",
"hair/hair_22.png","hair/hair_23.png","hair/hair_24.png","hair/hair_25.png","hair/hair_26.png","hair/hair_27.png","hair/hair_28.png","hair/hair_29.png","hair/hair_30.png","hair/hair_31.png","hair/hair_32.png","hair/hair_33.png","hair/hair_34.png","hair/hair_35.png","hair/hair_36.png","hair/hair_37.png","hair/hair_38.png","hair/hair_39.png","hair/hair_40.png","hair/hair_41.png",
"hair/hair_42.png","hair/hair_43.png","hair/hair_44.png","hair/hair_45.png","hair/hair_46.png","hair/hair_47.png","hair/hair_48.png","hair/hair_49.png","hair/hair_50.png","hair/hair_51.png","hair/hair_52.png","hair/hair_53.png","hair/hair_54.png","hair/hair_55.png","hair/hair_56.png","hair/hair_57.png","hair/hair_58.png","hair/hair_59.png","hair/hair_60.png","hair/hair_61.png",
"hair/hair_62.png","hair/hair_63.png","hair/hair_64.png","hair/hair_65.png","hair/hair_66.png","hair/hair_67.png","hair/hair_68.png","hair/hair_69.png","hair/hair_70.png","hair/hair_71.png","hair/hair_72.png","hair/hair_73.png","hair/hair_74.png","hair/hair_75.png","hair/hair_76.png","hair/hair_77.png","hair/hair_78.png","hair/hair_79.png","hair/hair_80.png","hair/hair_81.png",
"hair/hair_82.png","hair/hair_83.png","hair/hair_84.png","hair/hair_85.png","hair/hair_86.png","hair/hair_87.png","hair/hair_88.png","hair/hair_89.png","hair/hair_90.png","hair/hair_91.png","hair/hair_92.png","hair/hair_93.png","hair/hair_94.png","hair/hair_95.png","hair/hair_96.png","hair/hair_97.png","hair/hair_98.png","hair/hair_99.png","hair/hair_100.png","hair/hair_101.png",
"hair/hair_102.png","hair/hair_103.png","hair/hair_104.png","hair/hair_105.png","hair/hair_106.png","hair/hair_107.png"};

            foreach (var item in items2)
            {
                var im = new System.Windows.Controls.Image();
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(string.Format("pack://application:,,,/FXCartoonizer;component/Resources/{0}", item));
                bi.EndInit();
                im.Source = bi;
                im.IsHitTestVisible = false;
                im.Stretch = Stretch.Uniform;
               MenuClipArt3.Items.Add(im);
            }

            // Entries for MenuClipArt4, again spanning several resource folders in one list, in
            // menu order.
            var items3 = new List<string>
            {"landmarks/1.png","landmarks/2.png","landmarks/3.png","landmarks/4.png","landmarks/5.png","landmarks/6.png",   
 "landmarks/7.png","landmarks/8.png","landmarks/9.png","landmarks/10.png","landmarks/11.png","landmarks/12.png","landmarks/13.png","landmarks/14.png",
 "landmarks/15.png","landmarks/16.png","landmarks/17.png","landmarks/18.png","landmarks/19.png","landmarks/20.png","landmarks/21.png","landmarks/22.png","landmarks/23.png","landmarks/24.png","landmarks/25.png","landmarks/26.png","landmarks/27.png","landmarks/28.png",
 "landmarks/29.png","landmarks/30.png","landmarks/31.png","landmarks/32.png","landmarks/33.png","landmarks/34.png","landmarks/35.png","landmarks/36.png","landmarks/37.png","landmarks/38.png","landmarks/39.png","landmarks/40.png","landmarks/41.png","landmarks/42.png",
 "landmarks/43.png","landmarks/44.png","landmarks/45.png","landmarks/46.png","landmarks/48.png","landmarks/49.png","landmarks/50.png","landmarks/51.png","landmarks/52.png","landmarks/53.png",
 "landmarks/54.png","landmarks/55.png","landmarks/56.png","landmarks/57.png","landmarks/58.png","landmarks/59.png","landmarks/60.png","landmarks/61.png","landmarks/62.png","landmarks/63.png",
 "landmarks/64.png","landmarks/65.png","landmarks/66.png","landmarks/67.png","landmarks/68.png","landmarks/69.png","landmarks/70.png","landmarks/71.png","landmarks/72.png","landmarks/73.png",
 "landmarks/74.png","landmarks/75.png","landmarks/76.png","landmarks/77.png","landmarks/78.png","landmarks/79.png","landmarks/80.png","landmarks/81.png","landmarks/82.png","landmarks/83.png",
 "landmarks/84.png","landmarks/85.png","landmarks/86.png","landmarks/87.png","landmarks/88.png","landmarks/89.png","landmarks/90.png","landmarks/91.png","landmarks/92.png","landmarks/93.png",
 "landmarks/94.png","landmarks/95.png","landmarks/96.png","landmarks/97.png","landmarks/98.png","landmarks/99.png","landmarks/100.png", 
"mouth/mouth.png","mouth/mouth_02.png","mouth/mouth_03.png","mouth/mouth_04.png","mouth/mouth_05.png","mouth/mouth_06.png","mouth/mouth_07.png","mouth/mouth_08.png","mouth/mouth_09.png","mouth/mouth_10.png","mouth/mouth_11.png","mouth/mouth_12.png","mouth/mouth_13.png",
"mouth/mouth_14.png","mouth/mouth_15.png","mouth/mouth_16.png","mouth/mouth_17.png","mouth/mouth_18.png","mouth/mouth_19.png","mouth/mouth_20.png","mouth/mouth_21.png","mouth/mouth_22.png","mouth/mouth_23.png","mouth/mouth_24.png","mouth/mouth_25.png","mouth/mouth_26.png","mouth/mouth_27.png",
"mouth/mouth_28.png","mouth/mouth_29.png","mouth/mouth_30.png","mouth/mouth_31.png","mouth/mouth_32.png","mouth/mouth_33.png","mouth/mouth_34.png","mouth/mouth_35.png","mouth/mouth_36.png","mouth/mouth_37.png","mouth/mouth_38.png","mouth/mouth_39.png","other/other.png",
"other/other_02.png","other/other_03.png","other/other_04.png","other/other_05.png","other/other_06.png","other/other_07.png","other/other_08.png","other/other_09.png","other/other_10.png","other/other_11.png","other/other_12.png","other/other_13.png","other/other_14.png","other/other_15.png",
"other/other_16.png","other/other_17.png","other/other_18.png","other/other_19.png","other/other_20.png","other/other_21.png","other/other_22.png","other/other_23.png","other/other_24.png","other/other_25.png","other/other_26.png","other/other_27.png","other/other_28.png","other/other_29.png",
"other/other_30.png","other/other_31.png","other/other_32.png","other/other_33.png", "stars/1.png","stars/2.png","stars/3.png","stars/4.png","stars/5.png","stars/6.png"};

            foreach (var item in items3)
            {
                var im = new System.Windows.Controls.Image();
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(string.Format("pack://application:,,,/FXCartoonizer;component/Resources/{0}", item));
                bi.EndInit();
                im.Source = bi;
                im.IsHitTestVisible = false;
                im.Stretch = Stretch.Uniform;
              MenuClipArt4.Items.Add(im);
            }

            
            // Effect thumbnails. Unlike the clip art, each becomes a Button whose Tag is the
            // number in its file name. That number is the effect id that button_Click later passes
            // to ApplyEffect.
            var items6 = new List<string>
            {
                "effects/effet1.jpg","effects/effet2.jpg","effects/effet3.jpg","effects/effet4.jpg",
"effects/effet5.jpg","effects/effet6.jpg","effects/effet7.jpg","effects/effet8.jpg",
"effects/effet9.jpg","effects/effet10.jpg","effects/effet11.jpg","effects/effet12.jpg",
"effects/effet13.jpg","effects/effet14.jpg","effects/effet15.jpg","effects/effet16.jpg","effects/effet17.jpg"

            };

            foreach (var item in items6)
            {

                // Tag derivation, traced for "effects/effet12.jpg": cutting at the first dot
                // leaves "effects/effet12", dropping the 13 characters of "effects/effet" leaves
                // "12", and int.Parse gives 12. Every entry must keep that exact prefix and a dot
                // after the number, or Substring or int.Parse throws and the rest of Loaded does
                // not run.
                var index1 = item.Substring(0, item.IndexOf('.'));
                index1 = index1.Substring(13);
                int tagVal = int.Parse(index1);
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(string.Format("pack://application:,,,/FXCartoonizer;component/Resources/{0}", item));
                bi.EndInit();

                var im1 = new System.Windows.Controls.Image();
                im1.Source = bi;
                im1.IsHitTestVisible = false;
                im1.Stretch = Stretch.Uniform;



                // The thumbnail image sits inside the button, whose Tag carries the boxed int that
                // button_Click unboxes.
                var im = new Button();
                im.Tag = tagVal;
                im.Style = effectButtonSkin;
                im.Content = im1;

                // All effect buttons share one handler, which tells them apart only by their Tag.
                im.Click += button_Click;
                toolboxEffects.Items.Add(im);
            }

            // Second row of effects. The same derivation gives ids 101 to 117; for example,
            // "effects/effet105.jpg" yields 105.
            var items7 = new List<string>
            {

                "effects/effet101.jpg","effects/effet102.jpg","effects/effet103.jpg","effects/effet104.jpg","effects/effet105.jpg","effects/effet106.jpg","effects/effet107.jpg","effects/effet108.jpg","effects/effet109.jpg",
"effects/effet110.jpg","effects/effet111.jpg","effects/effet112.jpg","effects/effet113.jpg","effects/effet114.jpg","effects/effet115.jpg","effects/effet116.jpg","effects/effet117.jpg"
            };
            foreach (var item in items7)
            {

                var index1 = item.Substring(0, item.IndexOf('.'));
                index1 = index1.Substring(13);
                int tagVal = int.Parse(index1);
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(string.Format("pack://application:,,,/FXCartoonizer;component/Resources/{0}", item));
                bi.EndInit();

                var im1 = new System.Windows.Controls.Image();
                im1.Source = bi;
                im1.IsHitTestVisible = false;
                im1.Stretch = Stretch.Uniform;


                var im = new Button();
                im.Tag = tagVal;
                im.Style = effectButtonSkin;
                im.Content = im1;
                im.Click += button_Click;

                toolboxEffects2x.Items.Add(im);
            }

            // These entries are PNGs and yield ids 300 to 303. They go into toolboxResize but
            // reach the same button_Click handler.
            var items17 = new List<string>
            {
                "effects/effet300.png","effects/effet301.png","effects/effet302.png","effects/effet303.png"
            };

            foreach (var item in items17)
            {
                var index = item.Substring(0, item.IndexOf('.'));
                index = index.Substring(13);
                int tagVal = int.Parse(index);
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(string.Format("pack://application:,,,/FXCartoonizer;component/Resources/{0}", item));
                bi.EndInit();

                var im1 = new System.Windows.Controls.Image();
                im1.Source = bi;
                im1.IsHitTestVisible = false;
                im1.Stretch = Stretch.Uniform;



                var im = new Button();
                im.Tag = tagVal;
                im.Style = effectButtonSkin;
                im.Content = im1;
                im.Click += button_Click;
               toolboxResize.Items.Add(im);
            }
        }

        #region Toolbox

        /// <summary>
        /// Routes an effect button to a conversion, with the Tag as the effect id. Ids in the
        /// locked set only show a message. Any other id is converted when an image has been opened
        /// and ignored otherwise.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as Button;

            if (item != null)
            {
                // A direct unboxing cast: every Button built in UserControl_Loaded has an int Tag.
                // A button wired to this handler with any other Tag type, including a string,
                // throws InvalidCastException.
                int tag = (int)item.Tag;

                // Sixteen ids, eight from each of the first two rows. Each second-row id is 100
                // plus a first-row id in the set, for example 3 and 103, or 17 and 117. Ids 300 to
                // 303 are not in the set.
                bool isLocked = tag == 3 ||
                                           tag == 5 ||
                                           tag == 6 ||
                                           tag == 7 ||
                                           tag == 10 ||
                                           tag == 15 ||
                                           tag == 16 ||
                                           tag == 17 ||
                                           tag == 103 ||
                                           tag == 105 ||
                                           tag == 106 ||
                                           tag == 107 ||
                                           tag == 110 ||
                                           tag == 115 ||
                                           tag == 116 ||
                                           tag == 117;

                

                if (isLocked)
                {
                    MessageBox.Show(
                    "This effect works only from the full version." + System.Environment.NewLine +
                    "You can unlock it by purchasing the full version from imagefx-store.example",
                    "Effect locked :(");
                }
                // As for Reset and Undo, nothing is converted before an image has been opened.
                else if (lastOpened != null)
                {
                    ApplyEffect(tag, null);
                    // This must follow ApplyEffect, whose call to SetProgressBarVisibility hides
                    // progressbartext. Showing it again afterwards gives UpdatePercentage a
                    // visible text block to write into.
                    progressbartext.Visibility = Visibility.Visible;
                }
            }
        }

        #endregion

        /// <summary>
        /// Set to false when a conversion starts, and to true when DoAction finishes or the
        /// conversion throws. The polling task started in ApplyEffect loops until it reads true, so
        /// the UI thread and worker threads share this flag.
        /// </summary>
        protected bool Completed { get; set; }

        /// <summary>
        /// FilterIndex is 1-based and the filter has six entries, so 5 preselects "All picture
        /// files". An unregistered copy first flattens the canvas into a temp JPEG, makes it the
        /// next input, and writes the chosen file only after a conversion with effect id -1 has
        /// finished. A registered copy writes the chosen file at once.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            StringBuilder sb = new StringBuilder();
            sb.Append("JPG Files (*.jpg)|*.jpg|");
            sb.Append("JPEG Files (*.jpeg)|*.jpeg|");
            sb.Append("PNG Files (*.png)|*.png|");
            sb.Append("GIF Files (*.gif)|*.gif|");
            sb.Append("All picture files|*.jpg;*.png;*.jpeg;*.gif|");
            sb.Append("All files (*.*)|*.*");

            dlg.Filter = sb.ToString();
            dlg.FilterIndex = 5;

            Action action = null;

            if (dlg.ShowDialog() == true)
            {
                if (!(Secure.Instance.IsRegistered == ApplicationStat.Registered))
                {
                    var image = drawingCanvas.ExportToImage();
                    // GetTempFileName creates an empty .tmp file and returns its name. Cutting the
                    // last three characters and appending jpg turns, for example, tmpA1B2.tmp into
                    // tmpA1B2.jpg, a separate file that Image.Save creates. The .tmp file stays on
                    // disk.
                    string tempSForUpload = Path.GetTempFileName();
                    tempSForUpload = tempSForUpload.Substring(0, tempSForUpload.Length - 3) + "jpg";

                    image.Save(tempSForUpload, ImageFormat.Jpeg);


                    image.Dispose();


                    // From here on, the flattened export is the file every later conversion
                    // copies, until another open, save, cartoonize or flatten replaces it.
                    lastApply = tempSForUpload;
                    //selection image open
                    drawingCanvas.DeleteAll();
                    // The canvas is cleared and its background set to the export, so what is shown
                    // matches the file ApplyEffect is about to copy.
                    drawingCanvas.SetBackground(lastApply);




                    // Both buttons stay hidden until DoAction shows them again when this
                    // conversion ends.
                    ApplyEffectButton.Visibility = Visibility.Hidden;
                    Button_Undo.Visibility = Visibility.Hidden;


                    SetProgressBarVisibility(Visibility.Visible, "Done", false);



                    int effectId = -1;
                    // The delegate captures dlg and runs later on the UI thread inside DoAction,
                    // after the canvas shows the conversion result, so the saved file holds that
                    // result. action is always null at this point, so the delegate is always
                    // created.
                    if (action == null)
                        action =
                            delegate
                            {
                                SaveToFile(dlg.FileName);
                            };


                    ApplyEffect(effectId, action);
                }
                else
                {
                    // A registered copy exports the canvas as it stands, with no conversion first.
                    SaveToFile(dlg.FileName);
                }

            }

        }

        /// <summary>
        /// Writes the canvas to fileName through the encoder that GetEncoderInfo finds for
        /// image/jpeg, with a single Quality parameter. The exported bitmap is disposed once it has
        /// been written.
        /// </summary>
        private void SaveToFile(string fileName)
        {
            var jpgEncoder = GetEncoderInfo("image/jpeg");

            // Create an Encoder object based on the GUID
            // for the Quality parameter category.
            System.Drawing.Imaging.Encoder myEncoder =
                System.Drawing.Imaging.Encoder.Quality;

            // Create an EncoderParameters object.
            // An EncoderParameters object has an array of EncoderParameter
            // objects. In this case, there is only one
            // EncoderParameter object in the array.
            var myEncoderParameters = new EncoderParameters(1);

            // Quality takes a long on the 0 to 100 scale the JPEG encoder reads; here it is 80.
            var myEncoderParameter = new EncoderParameter(myEncoder, 80L);
            myEncoderParameters.Param[0] = myEncoderParameter;

            // The source is the canvas as shown. The output is always JPEG-encoded at quality 80,
            // whatever extension the chosen name has.
            System.Drawing.Image bitmap = drawingCanvas.ExportToImage();
            bitmap.Save(fileName, jpgEncoder, myEncoderParameters);
            bitmap.Dispose();

        }

        /// <summary>
        /// Linear search over the installed GDI+ encoders, using an exact, case-sensitive compare
        /// of MimeType. Returns the first match, or null when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            return null;
        }

        /// <summary>
        /// Estimates conversion progress by counting the files in CartoonizeHelper.path against an
        /// expected 12. The body is queued to the UI dispatcher because it writes a UI element. The
        /// polling task calls this every 50 ms, so several calls can be queued at once.
        /// </summary>
        private void UpdatePercentage()
        {
            progressbartext.Dispatcher
                .BeginInvoke(new Action(
                () =>
                {
                try
                {
                    // Directory.GetFiles throws when the folder does not exist. The empty catch
                    // below then leaves the text unchanged for that tick.
                    int fileCount = Directory.GetFiles(CartoonizeHelper.path).Count();

                    int expectedFileCount = 12;
                    // Integer math: 0 files gives 0 and the wait text, and 5 files give 500 / 12 =
                    // 41%. 12 or more files give 100 or above, which neither branch matches, so
                    // the last text stays on screen.
                    int percentage = fileCount * 100 / expectedFileCount;

                    if (percentage == 0)
                    {
                        progressbartext.Text = "\r\n Please wait...\r\n";
                    }
                    if (percentage > 0 & percentage < 100)
                    {
                        progressbartext.Visibility = Visibility.Visible;
                        progressbartext.Text = "\r\n Conversion in progress...\r\n Please wait..." + percentage.ToString() + "%\r\n";
                    }
                }
                catch (Exception ex)
                {

                }
            }
                ));
        }

        /// <summary>
        /// Starts one conversion of lastApply with effectId and returns at once. One task polls
        /// progress until Completed is true. The other stages the tools and runs
        /// CartoonizeHelper.CartoonizeImage on a private copy of the input; then, through the
        /// dispatcher, it shows that copy on the canvas and calls DoAction with a. Call this on the
        /// UI thread, with lastApply naming an existing file, or File.Copy throws before any task
        /// starts.
        /// </summary>
        public void ApplyEffect(int effectId, Action a)
        {
            

            // Called with Visible, but its body hides both progress texts. Callers that want the
            // progress text visible set it after this call.
            SetProgressBarVisibility(Visibility.Visible, null, true);

            // Reset before the polling task starts. If it were left true from the previous run,
            // the new poll would end on its first check.
            Completed = false;

            //set temp file path
            string tempS = MainExecutablesPath1 + "FXCartoonizer\\tempfiles\\" + Path.GetRandomFileName() + DateTime.Now.ToString("ddMM_hhmmss") + ".jpg";

            // tempS, built just above, joins a random 8.3 name, the current time as ddMM_hhmmss
            // and .jpg, for example abcd1234.xyz0503_021530.jpg in the tempfiles folder. If a file
            // with that name already exists, the copy is skipped and that file is converted
            // instead.
            if (File.Exists(tempS))
            {
            }
            else
            {
                File.Copy(lastApply, tempS);
            }

            //set updation task
            Task.Factory.StartNew(() =>
            {
                // Loops every 50 ms, queueing one UpdatePercentage per pass, and ends only once
                // Completed turns true.
                while (!Completed)
                {
                    UpdatePercentage();
                    Thread.Sleep(50);
                }
            });

            //apply effect task
            Task.Factory
                .StartNew(() =>
                              {
                                  try
                                  {
                                      // Staging runs on this worker thread. InitCartoonizer is
                                      // synchronized, so when two conversions start together the
                                      // second waits, and the files are staged only once.
                                      InitCartoonizer();
                                      CartoonizeHelper.CartoonizeImage(MainExecutablesPath, tempS,
                                                                       effectId, GetImageMagickExecutablePath());
                                  }
                                  catch (Exception ex)
                                  {
                                      // A failed conversion ends the progress poll and shows its
                                      // error in place of a result.
                                      Completed = true;
                                      // Hiding goes through the dispatcher because this catch runs
                                      // on the worker thread. The message box is shown from the
                                      // worker thread itself. The return skips the canvas update
                                      // and DoAction, so the action passed in never runs.
                                      Dispatcher.BeginInvoke(new Action(() => SetProgressBarVisibility(Visibility.Hidden, null, false)));
                                      MessageBox.Show(ex.Message);
                                      return;
                                  }

                                  // Both updates are queued at the same priority, so the
                                  // dispatcher runs them in order. The canvas shows tempS, the
                                  // file CartoonizeImage was given, before DoAction runs any
                                  // follow-up such as a save.
                                  Dispatcher.BeginInvoke(new Action(
                                      () =>
                                      {
                                          drawingCanvas.DeleteAll();
                                          drawingCanvas.SetBackground(tempS);
                                      }));

                                  Dispatcher.BeginInvoke(new Action(() => DoAction(a)));
                              });
        }


        /// <summary>
        /// Whatever visibility, message and flag the caller passes, this body hides progressbartext
        /// and progressbartext_Update. Callers set any visible progress text afterwards.
        /// </summary>
        private void SetProgressBarVisibility(Visibility visibility, string message, bool showRegWindow)
        {
         

            MainWindow mainWindow = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;

            progressbartext.Visibility = Visibility.Hidden;


            progressbartext.Visibility = Visibility.Hidden;
            progressbartext_Update.Visibility = Visibility.Hidden;
            progressbartext_Update.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Only an unregistered copy asks the host window to run its registration check. The
        /// control must sit inside a MainWindow; otherwise the ancestor lookup cast yields null and
        /// the call throws NullReferenceException.
        /// </summary>
        public void CheckForRegistration()
        {
            if (!(Secure.Instance.IsRegistered == ApplicationStat.Registered))
            {
                MainWindow mainWindow = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;
                mainWindow.CheckForRegistration();
            }
        }

        /// <summary>
        /// UI-thread tail of every successful conversion. Both branches hide the progress texts,
        /// show ApplyEffectButton and Button_Undo again, and tell the host MainWindow to show Done;
        /// they differ only in the message passed. The follow-up action runs next and only then is
        /// Completed set, so the poll keeps running during a save. If the action throws, Completed
        /// stays false and the poll does not stop.
        /// </summary>
        private void DoAction(Action action)
        {
           
            if (Secure.Instance.IsRegistered == ApplicationStat.Registered)
            {
                SetProgressBarVisibility(Visibility.Hidden, "Converted Successfully", true);
                progressbartext.Visibility = Visibility.Hidden;

                progressbartext.Visibility = Visibility.Hidden;
                progressbartext_Update.Visibility = Visibility.Hidden;
                progressbartext_Update.Visibility = Visibility.Hidden;
                ApplyEffectButton.Visibility = Visibility.Visible;
                Button_Undo.Visibility = Visibility.Visible;
                MainWindow mainWindow = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;
                mainWindow.SetProgressBarVisibility(Visibility.Visible, "Done", false);
            }
            else
            {
                progressbartext.Visibility = Visibility.Hidden;

                progressbartext.Visibility = Visibility.Hidden;
                progressbartext_Update.Visibility = Visibility.Hidden;
                progressbartext_Update.Visibility = Visibility.Hidden;
                SetProgressBarVisibility(Visibility.Hidden, "Converted successfully!\r\n \r\nYou are using a Trial version, please note that this Trial version adds \r\nwatermerk to the cartoonized photo.", true);
                ApplyEffectButton.Visibility = Visibility.Visible;
                Button_Undo.Visibility = Visibility.Visible;

                MainWindow mainWindow = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;
                mainWindow.SetProgressBarVisibility(Visibility.Visible, "Done", false);
            }

            if (action != null)
            {
                action();
            }

            Completed = true;
        }

        /// <summary>
        /// Stages the bundled tool files into %TEMP%\FMainExecutablesPath once per process, guarded
        /// by the static IS_INITIALIZED. Every copy overwrites. A missing source file throws and
        /// leaves IS_INITIALIZED false, so the next call tries the whole copy again. Calls from
        /// several threads run one at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static void InitCartoonizer()
        {
            //copy exe & dlls
            if (!IS_INITIALIZED)
            {
                //NecessaryFiles
                string pathGmic = GetGmicExecutablePath();
                string pathImageMagick = GetImageMagickExecutablePath();
                // Assigned again on every call until staging is recorded as done. ApplyEffect
                // passes it to CartoonizeHelper only after this call has run.
                MainExecutablesPath = Path.Combine(Path.GetTempPath(), "FMainExecutablesPath");

                if (!Directory.Exists(MainExecutablesPath))
                {


                    // CreateDirectory does nothing for an existing folder, so the Exists check
                    // only avoids an unneeded call.
                    Directory.CreateDirectory(MainExecutablesPath);
                }

                // More than 10 files in the staging folder, the last one staged (sRGB.icm) among
                // them, counts as already staged, so nothing is copied. A run that failed midway
                // left no sRGB.icm, so the whole copy is tried again.
                if (Directory.GetFiles(MainExecutablesPath).Count() > 10 && File.Exists(MainExecutablesPath + "\\sRGB.icm"))
                {


                    IS_INITIALIZED = true;
                }
                else
                {
                    // Files from the folder GetGmicExecutablePath returns, copied under the names
                    // they must have in the staging folder. Overwrite true replaces any leftover
                    // copy from an earlier partial run.
                    File.Copy(pathGmic + "\\ca.deb", MainExecutablesPath + "\\ca.exe", true);
                    File.Copy(pathGmic + "\\convert1.deb", MainExecutablesPath + "\\libcurl-4.dll", true);
                    File.Copy(pathGmic + "\\convert2.deb", MainExecutablesPath + "\\libeay32.dll", true);
                    File.Copy(pathGmic + "\\convert3.deb", MainExecutablesPath + "\\libffi-6.dll", true);
                    File.Copy(pathGmic + "\\convert4.deb", MainExecutablesPath + "\\libfftw3-3.dll", true);
                    File.Copy(pathGmic + "\\convert5.deb", MainExecutablesPath + "\\libgcc_s_dw2-1.dll", true);
                    File.Copy(pathGmic + "\\convert6.deb", MainExecutablesPath + "\\libgmp-10.dll", true);
                    File.Copy(pathGmic + "\\convert7.deb", MainExecutablesPath + "\\libgnutls-30.dll", true);
                    File.Copy(pathGmic + "\\convert8.deb", MainExecutablesPath + "\\libgomp-1.dll", true);
                    File.Copy(pathGmic + "\\convert9.deb", MainExecutablesPath + "\\libHalf-2_2.dll", true);
                    File.Copy(pathGmic + "\\convert10.deb", MainExecutablesPath + "\\libhogweed-4.dll", true);
                    File.Copy(pathGmic + "\\convert11.deb", MainExecutablesPath + "\\libiconv-2.dll", true);
                    File.Copy(pathGmic + "\\convert12.deb", MainExecutablesPath + "\\libidn-11.dll", true);
                    File.Copy(pathGmic + "\\convert13.deb", MainExecutablesPath + "\\libIex-2_2.dll", true);
                    File.Copy(pathGmic + "\\convert14.deb", MainExecutablesPath + "\\libIlmImf-2_2.dll", true);
                    File.Copy(pathGmic + "\\convert15.deb", MainExecutablesPath + "\\libIlmThread-2_2.dll", true);
                    File.Copy(pathGmic + "\\convert16.deb", MainExecutablesPath + "\\libImath-2_2.dll", true);
                    File.Copy(pathGmic + "\\convert17.deb", MainExecutablesPath + "\\libintl-8.dll", true);
                    File.Copy(pathGmic + "\\convert18.deb", MainExecutablesPath + "\\libjasper-4.dll", true);
                    File.Copy(pathGmic + "\\convert19.deb", MainExecutablesPath + "\\libjpeg-8.dll", true);
                    File.Copy(pathGmic + "\\convert20.deb", MainExecutablesPath + "\\liblzma-5.dll", true);
                    File.Copy(pathGmic + "\\convert21.deb", MainExecutablesPath + "\\libnettle-6.dll", true);
                    File.Copy(pathGmic + "\\convert22.deb", MainExecutablesPath + "\\libnghttp2-14.dll", true);
                    File.Copy(pathGmic + "\\convert23.deb", MainExecutablesPath + "\\libopencv_core320.dll", true);
                    File.Copy(pathGmic + "\\convert24.deb", MainExecutablesPath + "\\libopencv_imgcodecs320.dll", true);
                    File.Copy(pathGmic + "\\convert25.deb", MainExecutablesPath + "\\libopencv_imgproc320.dll", true);
                    File.Copy(pathGmic + "\\convert26.deb", MainExecutablesPath + "\\libopencv_videoio320.dll", true);
                    File.Copy(pathGmic + "\\convert27.deb", MainExecutablesPath + "\\libp11-kit-0.dll", true);
                    File.Copy(pathGmic + "\\convert28.deb", MainExecutablesPath + "\\libpng16-16.dll", true);
                    File.Copy(pathGmic + "\\convert29.deb", MainExecutablesPath + "\\librtmp-1.dll", true);
                    File.Copy(pathGmic + "\\convert30.deb", MainExecutablesPath + "\\libssh2-1.dll", true);
                    File.Copy(pathGmic + "\\convert31.deb", MainExecutablesPath + "\\libstdc++-6.dll", true);
                    File.Copy(pathGmic + "\\convert32.deb", MainExecutablesPath + "\\libtasn1-6.dll", true);
                    File.Copy(pathGmic + "\\convert33.deb", MainExecutablesPath + "\\libtiff-5.dll", true);
                    File.Copy(pathGmic + "\\convert34.deb", MainExecutablesPath + "\\libunistring-2.dll", true);
                    File.Copy(pathGmic + "\\convert35.deb", MainExecutablesPath + "\\libwebp-6.dll", true);
                    File.Copy(pathGmic + "\\convert36.deb", MainExecutablesPath + "\\libwinpthread-1.dll", true);
                    File.Copy(pathGmic + "\\convert37.deb", MainExecutablesPath + "\\ssleay32.dll", true);
                    File.Copy(pathGmic + "\\convert38.deb", MainExecutablesPath + "\\tbb.dll", true);
                    File.Copy(pathGmic + "\\convert39.deb", MainExecutablesPath + "\\zlib1.dll", true);




                    // Files from the folder GetImageMagickExecutablePath returns, also renamed on
                    // the way in. An exception on any copy leaves the later files uncopied and
                    // IS_INITIALIZED false.
                    File.Copy(pathImageMagick + "\\auto", MainExecutablesPath + "\\automaticktrace.exe", true);
                    File.Copy(pathImageMagick + "\\auto1", MainExecutablesPath + "\\CORE_RL_hdf_.dll", true);
                    File.Copy(pathImageMagick + "\\auto2", MainExecutablesPath + "\\CORE_RL_lcms_.dll", true);
                    File.Copy(pathImageMagick + "\\auto3", MainExecutablesPath + "\\CORE_RL_magick_.dll", true);
                    File.Copy(pathImageMagick + "\\auto4", MainExecutablesPath + "\\CORE_RL_ttf_.dll", true);
                    File.Copy(pathImageMagick + "\\auto5", MainExecutablesPath + "\\CORE_RL_xlib_.dll", true);
                    File.Copy(pathImageMagick + "\\auto6", MainExecutablesPath + "\\delegates.mgk", true);
                    File.Copy(pathImageMagick + "\\auto7", MainExecutablesPath + "\\fonts.mgk", true);
                    File.Copy(pathImageMagick + "\\auto8", MainExecutablesPath + "\\IM_MOD_RL_8bim_.dll", true);
                    File.Copy(pathImageMagick + "\\auto9", MainExecutablesPath + "\\IM_MOD_RL_art_.dll", true);
                    File.Copy(pathImageMagick + "\\auto10", MainExecutablesPath + "\\IM_MOD_RL_avi_.dll", true);
                    File.Copy(pathImageMagick + "\\auto11", MainExecutablesPath + "\\IM_MOD_RL_avs_.dll", true);
                    File.Copy(pathImageMagick + "\\auto12", MainExecutablesPath + "\\IM_MOD_RL_bmp_.dll", true);
                    File.Copy(pathImageMagick + "\\auto13", MainExecutablesPath + "\\IM_MOD_RL_cmyk_.dll", true);
                    File.Copy(pathImageMagick + "\\auto14", MainExecutablesPath + "\\IM_MOD_RL_cut_.dll", true);
                    File.Copy(pathImageMagick + "\\auto15", MainExecutablesPath + "\\IM_MOD_RL_dcm_.dll", true);
                    File.Copy(pathImageMagick + "\\auto16", MainExecutablesPath + "\\IM_MOD_RL_dps_.dll", true);
                    File.Copy(pathImageMagick + "\\auto17", MainExecutablesPath + "\\IM_MOD_RL_dpx_.dll", true);
                    File.Copy(pathImageMagick + "\\auto18", MainExecutablesPath + "\\IM_MOD_RL_ept_.dll", true);
                    File.Copy(pathImageMagick + "\\auto19", MainExecutablesPath + "\\IM_MOD_RL_fax_.dll", true);
                    File.Copy(pathImageMagick + "\\auto20", MainExecutablesPath + "\\IM_MOD_RL_fits_.dll", true);
                    File.Copy(pathImageMagick + "\\auto21", MainExecutablesPath + "\\IM_MOD_RL_fpx_.dll", true);
                    File.Copy(pathImageMagick + "\\auto22", MainExecutablesPath + "\\IM_MOD_RL_gif_.dll", true);
                    File.Copy(pathImageMagick + "\\auto23", MainExecutablesPath + "\\IM_MOD_RL_gradient_.dll", true);
                    File.Copy(pathImageMagick + "\\auto24", MainExecutablesPath + "\\IM_MOD_RL_gray_.dll", true);
                    File.Copy(pathImageMagick + "\\auto25", MainExecutablesPath + "\\IM_MOD_RL_hdf_.dll", true);
                    File.Copy(pathImageMagick + "\\auto26", MainExecutablesPath + "\\IM_MOD_RL_histogram_.dll", true);
                    File.Copy(pathImageMagick + "\\auto27", MainExecutablesPath + "\\IM_MOD_RL_html_.dll", true);
                    File.Copy(pathImageMagick + "\\auto28", MainExecutablesPath + "\\IM_MOD_RL_icm_.dll", true);
                    File.Copy(pathImageMagick + "\\auto29", MainExecutablesPath + "\\IM_MOD_RL_icon_.dll", true);
                    File.Copy(pathImageMagick + "\\auto30", MainExecutablesPath + "\\IM_MOD_RL_iptc_.dll", true);
                    File.Copy(pathImageMagick + "\\auto31", MainExecutablesPath + "\\IM_MOD_RL_jbig_.dll", true);
                    File.Copy(pathImageMagick + "\\auto32", MainExecutablesPath + "\\IM_MOD_RL_jpeg_.dll", true);
                    File.Copy(pathImageMagick + "\\auto33", MainExecutablesPath + "\\IM_MOD_RL_label_.dll", true);
                    File.Copy(pathImageMagick + "\\auto34", MainExecutablesPath + "\\IM_MOD_RL_logo_.dll", true);
                    File.Copy(pathImageMagick + "\\auto35", MainExecutablesPath + "\\IM_MOD_RL_map_.dll", true);
                    File.Copy(pathImageMagick + "\\auto36", MainExecutablesPath + "\\IM_MOD_RL_matte_.dll", true);
                    File.Copy(pathImageMagick + "\\auto37", MainExecutablesPath + "\\IM_MOD_RL_miff_.dll", true);
                    File.Copy(pathImageMagick + "\\auto38", MainExecutablesPath + "\\IM_MOD_RL_mono_.dll", true);
                    File.Copy(pathImageMagick + "\\auto39", MainExecutablesPath + "\\IM_MOD_RL_mpc_.dll", true);
                    File.Copy(pathImageMagick + "\\auto40", MainExecutablesPath + "\\IM_MOD_RL_mtv_.dll", true);
                    File.Copy(pathImageMagick + "\\auto41", MainExecutablesPath + "\\IM_MOD_RL_mvg_.dll", true);
                    File.Copy(pathImageMagick + "\\auto42", MainExecutablesPath + "\\IM_MOD_RL_null_.dll", true);
                    File.Copy(pathImageMagick + "\\auto43", MainExecutablesPath + "\\IM_MOD_RL_pcd_.dll", true);
                    File.Copy(pathImageMagick + "\\auto44", MainExecutablesPath + "\\IM_MOD_RL_pcl_.dll", true);
                    File.Copy(pathImageMagick + "\\auto45", MainExecutablesPath + "\\IM_MOD_RL_pcx_.dll", true);
                    File.Copy(pathImageMagick + "\\auto46", MainExecutablesPath + "\\IM_MOD_RL_pdb_.dll", true);
                    File.Copy(pathImageMagick + "\\auto47", MainExecutablesPath + "\\IM_MOD_RL_pdf_.dll", true);
                    File.Copy(pathImageMagick + "\\auto48", MainExecutablesPath + "\\IM_MOD_RL_pict_.dll", true);
                    File.Copy(pathImageMagick + "\\auto49", MainExecutablesPath + "\\IM_MOD_RL_pix_.dll", true);
                    File.Copy(pathImageMagick + "\\auto50", MainExecutablesPath + "\\IM_MOD_RL_plasma_.dll", true);
                    File.Copy(pathImageMagick + "\\auto51", MainExecutablesPath + "\\IM_MOD_RL_png_.dll", true);
                    File.Copy(pathImageMagick + "\\auto52", MainExecutablesPath + "\\IM_MOD_RL_pnm_.dll", true);
                    File.Copy(pathImageMagick + "\\auto53", MainExecutablesPath + "\\IM_MOD_RL_preview_.dll", true);
                    File.Copy(pathImageMagick + "\\auto54", MainExecutablesPath + "\\IM_MOD_RL_ps2_.dll", true);
                    File.Copy(pathImageMagick + "\\auto55", MainExecutablesPath + "\\IM_MOD_RL_ps3_.dll", true);
                    File.Copy(pathImageMagick + "\\auto56", MainExecutablesPath + "\\IM_MOD_RL_psd_.dll", true);
                    File.Copy(pathImageMagick + "\\auto57", MainExecutablesPath + "\\IM_MOD_RL_ps_.dll", true);
                    File.Copy(pathImageMagick + "\\auto58", MainExecutablesPath + "\\IM_MOD_RL_pwp_.dll", true);
                    File.Copy(pathImageMagick + "\\auto59", MainExecutablesPath + "\\IM_MOD_RL_rgb_.dll", true);
                    File.Copy(pathImageMagick + "\\auto60", MainExecutablesPath + "\\IM_MOD_RL_rla_.dll", true);
                    File.Copy(pathImageMagick + "\\auto61", MainExecutablesPath + "\\IM_MOD_RL_rle_.dll", true);
                    File.Copy(pathImageMagick + "\\auto62", MainExecutablesPath + "\\IM_MOD_RL_sct_.dll", true);
                    File.Copy(pathImageMagick + "\\auto63", MainExecutablesPath + "\\IM_MOD_RL_sfw_.dll", true);
                    File.Copy(pathImageMagick + "\\auto64", MainExecutablesPath + "\\IM_MOD_RL_sgi_.dll", true);
                    File.Copy(pathImageMagick + "\\auto65", MainExecutablesPath + "\\IM_MOD_RL_stegano_.dll", true);
                    File.Copy(pathImageMagick + "\\auto66", MainExecutablesPath + "\\IM_MOD_RL_sun_.dll", true);
                    File.Copy(pathImageMagick + "\\auto67", MainExecutablesPath + "\\IM_MOD_RL_svg_.dll", true);
                    File.Copy(pathImageMagick + "\\auto68", MainExecutablesPath + "\\IM_MOD_RL_tga_.dll", true);
                    File.Copy(pathImageMagick + "\\auto69", MainExecutablesPath + "\\IM_MOD_RL_tiff_.dll", true);
                    File.Copy(pathImageMagick + "\\auto70", MainExecutablesPath + "\\IM_MOD_RL_tile_.dll", true);
                    File.Copy(pathImageMagick + "\\auto71", MainExecutablesPath + "\\IM_MOD_RL_tim_.dll", true);
                    File.Copy(pathImageMagick + "\\auto72", MainExecutablesPath + "\\IM_MOD_RL_ttf_.dll", true);
                    File.Copy(pathImageMagick + "\\auto73", MainExecutablesPath + "\\IM_MOD_RL_txt_.dll", true);
                    File.Copy(pathImageMagick + "\\auto74", MainExecutablesPath + "\\IM_MOD_RL_uil_.dll", true);
                    File.Copy(pathImageMagick + "\\auto75", MainExecutablesPath + "\\IM_MOD_RL_url_.dll", true);
                    File.Copy(pathImageMagick + "\\auto76", MainExecutablesPath + "\\IM_MOD_RL_uyvy_.dll", true);
                    File.Copy(pathImageMagick + "\\auto77", MainExecutablesPath + "\\IM_MOD_RL_vicar_.dll", true);
                    File.Copy(pathImageMagick + "\\auto78", MainExecutablesPath + "\\IM_MOD_RL_vid_.dll", true);
                    File.Copy(pathImageMagick + "\\auto79", MainExecutablesPath + "\\IM_MOD_RL_viff_.dll", true);
                    File.Copy(pathImageMagick + "\\auto80", MainExecutablesPath + "\\IM_MOD_RL_wbmp_.dll", true);
                    File.Copy(pathImageMagick + "\\auto81", MainExecutablesPath + "\\IM_MOD_RL_wmf_.dll", true);
                    File.Copy(pathImageMagick + "\\auto82", MainExecutablesPath + "\\IM_MOD_RL_wpg_.dll", true);
                    File.Copy(pathImageMagick + "\\auto83", MainExecutablesPath + "\\IM_MOD_RL_xbm_.dll", true);
                    File.Copy(pathImageMagick + "\\auto84", MainExecutablesPath + "\\IM_MOD_RL_xc_.dll", true);
                    File.Copy(pathImageMagick + "\\auto85", MainExecutablesPath + "\\IM_MOD_RL_xpm_.dll", true);
                    File.Copy(pathImageMagick + "\\auto86", MainExecutablesPath + "\\IM_MOD_RL_xwd_.dll", true);
                    File.Copy(pathImageMagick + "\\auto87", MainExecutablesPath + "\\IM_MOD_RL_x_.dll", true);
                    File.Copy(pathImageMagick + "\\auto88", MainExecutablesPath + "\\IM_MOD_RL_yuv_.dll", true);
                    File.Copy(pathImageMagick + "\\auto89", MainExecutablesPath + "\\LIBR_RL_BZLIB_.dll", true);
                    File.Copy(pathImageMagick + "\\auto90", MainExecutablesPath + "\\LIBR_RL_FPXjpeg_.dll", true);
                    File.Copy(pathImageMagick + "\\auto91", MainExecutablesPath + "\\LIBR_RL_FPX_.dll", true);
                    File.Copy(pathImageMagick + "\\auto92", MainExecutablesPath + "\\LIBR_RL_JBIG_.dll", true);
                    File.Copy(pathImageMagick + "\\auto93", MainExecutablesPath + "\\LIBR_RL_JPEG_.dll", true);
                    File.Copy(pathImageMagick + "\\auto94", MainExecutablesPath + "\\LIBR_RL_PNG_.dll", true);
                    File.Copy(pathImageMagick + "\\auto95", MainExecutablesPath + "\\LIBR_RL_TIFF_.dll", true);
                    File.Copy(pathImageMagick + "\\auto96", MainExecutablesPath + "\\LIBR_RL_ZLIB_.dll", true);
                    File.Copy(pathImageMagick + "\\auto97", MainExecutablesPath + "\\magic.mgk", true);
                    File.Copy(pathImageMagick + "\\auto98", MainExecutablesPath + "\\modules.mgk", true);
                    File.Copy(pathImageMagick + "\\auto99", MainExecutablesPath + "\\COPYING.LIB", true);
                    File.Copy(pathImageMagick + "\\auto100", MainExecutablesPath + "\\msvcp70.dll", true);
                    File.Copy(pathImageMagick + "\\auto101", MainExecutablesPath + "\\msvcr70.dll", true);
                    File.Copy(pathImageMagick + "\\auto102", MainExecutablesPath + "\\pstoedit.dll", true);
                    File.Copy(pathImageMagick + "\\auto103", MainExecutablesPath + "\\stddrivers.dll", true);

                    File.Copy(pathImageMagick + "\\ct", MainExecutablesPath + "\\ct.exe", true);
                    File.Copy(pathImageMagick + "\\ct1", MainExecutablesPath + "\\ct1.exe", true);
                    File.Copy(pathImageMagick + "\\cpst", MainExecutablesPath + "\\cpst.exe", true);
                    File.Copy(pathImageMagick + "\\ptce", MainExecutablesPath + "\\ptce.exe", true);

                    // The .. path part puts these files in the staging folder's parent, the user's
                    // temp directory: %TEMP%\FMainExecutablesPath\..\m1.png lands as
                    // %TEMP%\m1.png. They therefore do not count toward the staging folder's file
                    // total.
                    File.Copy(pathImageMagick + "\\m1", MainExecutablesPath + "\\../m1.png", true);
                    File.Copy(pathImageMagick + "\\m7", MainExecutablesPath + "\\../m7.png", true);
                    File.Copy(pathImageMagick + "\\l1", MainExecutablesPath + "\\../l1.png", true);
                    File.Copy(pathImageMagick + "\\l2", MainExecutablesPath + "\\../l2.png", true);
                    File.Copy(pathImageMagick + "\\l3", MainExecutablesPath + "\\../l3.png", true);
                    File.Copy(pathImageMagick + "\\cartoonize1", MainExecutablesPath + "\\potrace.1", true);
                    File.Copy(pathImageMagick + "\\cartoonize12589.tis", MainExecutablesPath + "\\colors.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize13589.tis", MainExecutablesPath + "\\configure.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize14589.tis", MainExecutablesPath + "\\delegates.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize15589.tis", MainExecutablesPath + "\\english.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize16589.tis", MainExecutablesPath + "\\locale.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize17589.tis", MainExecutablesPath + "\\log.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize18589.tis", MainExecutablesPath + "\\magic.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize19589.tis", MainExecutablesPath + "\\mime.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize20589.tis", MainExecutablesPath + "\\thresholds.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize21589.tis", MainExecutablesPath + "\\type.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize22589.tis", MainExecutablesPath + "\\type-ghostscript.xml", true);
                    File.Copy(pathImageMagick + "\\cartoonize23589.tis", MainExecutablesPath + "\\sRGB.icm", true);
                    //default image file open
                    File.Copy(pathImageMagick + "\\degrade", MainExecutablesPath + "\\../degrade.jpg", true);

                    IS_INITIALIZED = true;
                }
            }
        }

        /// <summary>
        /// The C32 folder next to the assembly that contains MainControl. InitCartoonizer and
        /// ReadDefaultEffect read their source files from it.
        /// </summary>
        private static string GetGmicExecutablePath()
        {

            var assemblyFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(MainControl)).Location);

            return Path.Combine(assemblyFolder, "C32");

        }

        /// <summary>
        /// The IM folder next to the same assembly. Besides being a source for InitCartoonizer,
        /// ApplyEffect passes this path to CartoonizeImage as its last argument.
        /// </summary>
        private static string GetImageMagickExecutablePath()
        {
            var assemblyFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(MainControl)).Location);

            return Path.Combine(assemblyFolder, "IM");
        }

        /// <summary>
        /// Besides showing About, this runs first-time staging on the UI thread and clears the
        /// canvas's selection.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            InitializeComponent();

            // Staging here runs on the UI thread, so a first-time copy of the tool files blocks
            // the window until it finishes. Once IS_INITIALIZED is true, later calls return at
            // once.
            InitCartoonizer();

            // Queued to the dispatcher, so it runs when the dispatcher next processes work, not
            // before ShowAbout is called.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                drawingCanvas.UnselectAll();

                MemoryManage.minimizeMemory();
            }));

            ShowAbout();
        }

        /// <summary>
        /// Delegates to the host MainWindow and throws NullReferenceException when the control is
        /// not inside one.
        /// </summary>
        private void ShowAbout()
        {
            MainWindow mainWindow = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;

            mainWindow.ShowAbout();
        }

        /// <summary>
        /// The address comes from application settings and is passed to Process.Start as the file
        /// name to open.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(FXCartoonizer.Properties.Settings.Default.HelpUrl);
        }

        private void btnBatch_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(FXCartoonizer.Properties.Settings.Default.BatchUrl);
        }

        /// <summary>
        /// Same computation as Slider_ValueChanged. All three handlers read all five sliders, so it
        /// does not matter which slider raised the event.
        /// </summary>
        private void Slider_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int rValue = (int)slider1.Value;
            int gValue = (int)slider2.Value;
            int bValue = (int)slider3.Value;
            int brightness = (int)sliderB.Value / 2;
            int contrast = (int)sliderC.Value;
            drawingCanvas.AdjustBrightness(brightness, contrast, rValue, gValue, bValue);
        }

        private void sliderC_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int rValue = (int)slider1.Value;
            int gValue = (int)slider2.Value;
            int bValue = (int)slider3.Value;
            int brightness = (int)sliderB.Value / 2;
            int contrast = (int)sliderC.Value;
            drawingCanvas.AdjustBrightness(brightness, contrast, rValue, gValue, bValue);
        }

        /// <summary>
        /// Multiplies the zoom slider by 1.25, and the slider coerces the result into its Minimum
        /// to Maximum range. From 200 it goes to 250, and zooming out brings it back to 200 unless
        /// it was clamped in between. A value of 0 stays 0 in both directions.
        /// </summary>
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
                sliderZoom.Value = sliderZoom.Value * 1.25;
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
                sliderZoom.Value = sliderZoom.Value / 1.25;
        }

        /// <summary>
        /// Image.FromStream needs the stream open for the image's whole lifetime, so it reads a
        /// copy in memory and the file is closed here. FileShare.ReadWrite lets the file be opened
        /// while another process has it open for writing. Passing false for validateImageData
        /// skips full validation on load.
        /// </summary>
        public System.Drawing.Image OpenImage(string previewFile)
        {
            var memoryStream = new MemoryStream();
            using (var fileStream = new FileStream(previewFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                fileStream.CopyTo(memoryStream);
            return System.Drawing.Image.FromStream(memoryStream, false, false);
        }

        /// <summary>
        /// Asks for an image. On confirmation it shows the update notice and continues on a worker
        /// task, which resizes wide images into the tempfiles folder and records the file as
        /// lastOpened and lastApply. Then, on the UI thread, it resets the canvas and starts
        /// conversion 0. The dialog returns false or null on cancel, so the else branch runs.
        /// </summary>
        internal void ShowOpenDialog()
        {
            MemoryManage.minimizeMemory();
            OpenFileDialog dlg = new OpenFileDialog();
            StringBuilder sb = new StringBuilder();

            sb.Append("JPEG Files (*.jpeg)|*.jpeg|");
            sb.Append("PNG Files (*.png)|*.png|");
            sb.Append("JPG Files (*.jpg)|*.jpg|");
            sb.Append("GIF Files (*.gif)|*.gif|");
            sb.Append("All picture files|*.jpeg;*.png;*.jpg;*.gif|");
            sb.Append("All files (*.*)|*.*");


            dlg.Filter = sb.ToString();
            // Preselects the fifth of six filters, "All picture files"; the index is 1-based.
            dlg.FilterIndex = 5;
            if (dlg.ShowDialog() ==true)
            {
                CartoonizeHelper.DeleteEffectImages();

                progressbartext_Update.Visibility = Visibility.Visible;

                progressbartext_Update.Visibility = Visibility.Visible;
                // This notice stays up until the dispatcher callback queued by the worker task
                // hides both progress texts.
                progressbartext_Update.Text = "\r\nWe update the effects...Please wait...\r\n Internet need to be ON for that.\r\n";
                ApplyEffectButton1.Visibility = Visibility.Visible;
                Menu.Visibility = Visibility.Visible;
                effectsPanelPin.Visibility = Visibility.Visible;
                string fileName = dlg.FileName;

                SetProgressBarVisibility(Visibility.Visible, null, true);


                Task.Factory.StartNew(() =>
                              {
                                  // Set here, on the worker thread, each time an image is opened.
                                  // Path.GetTempPath ends with a backslash, so the concatenations
                                  // below form valid paths.
                                  MainExecutablesPath1 = Path.GetTempPath();
                                  if (!Directory.Exists(MainExecutablesPath1 + "FXCartoonizer\\tempfiles"))
                                  {
                                      Directory.CreateDirectory(MainExecutablesPath1 + "FXCartoonizer\\tempfiles");
                                  }
                                  // path is where a resized copy is written. Its name follows the
                                  // same random-name-plus-time scheme as ApplyEffect's temp files.
                                  string path = MainExecutablesPath1 + "FXCartoonizer\\tempfiles\\" + Path.GetRandomFileName() + DateTime.Now.ToString("ddMM_hhmmss") + ".jpg";
                                  string thumbfile = MainExecutablesPath1 + "FXCartoonizer\\tempfiles\\" + Path.GetRandomFileName() + DateTime.Now.ToString("ddMM_hhmmss") + "thumb.jpg";
                                
                                  int width = 0;
                                  int height = 0;

                                  // The source is read through OpenImage, so the picked file is
                                  // not held open while it is processed. Disposing img at the end
                                  // of the block frees the decoded image.
                                  using (var img = OpenImage(fileName))
                                  {
                                      width = img.Width;
                                      height = img.Height;

                                      // Widths above 2800 are rescaled to exactly 2800, keeping
                                      // the aspect ratio. 4000x3000 uses a factor of 0.7 and
                                      // becomes 2800x2100. The height is truncated by the int
                                      // cast.
                                      if (width > 2800)
                                      {
                                          Bitmap bitmap = null;
                                          float scale = 2800 / ((float)width);
                                          float scaledHeight = (float)(height) * scale;

                                          height = (int)scaledHeight;
                                          if (File.Exists(path))
                                          {
                                              File.Delete(path);
                                          }

                                          // If the Bitmap constructor throws, the exception is
                                          // discarded, bitmap stays null, and fileName keeps
                                          // pointing at the original, full-size file.
                                          try
                                          {
                                              bitmap = new Bitmap(img, new System.Drawing.Size(2800, height));
                                          }
                                          catch (Exception ex)
                                          {
                                          }
                                          if (bitmap != null)
                                          {
                                              bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);
                                              bitmap.Dispose();

                                              // From here on, the resized JPEG, not the picked
                                              // file, is what the canvas shows and what
                                              // conversions copy.
                                              fileName = path;
                                          }

                                      }
                                      else if (width > 1024)
                                      {
                                          Bitmap bitmap = null;

                                          float scale = 1024 / ((float)width);
                                          float scaledHeight = (float)(height) * scale;

                                          height = (int)scaledHeight;
                                          if (File.Exists(path))
                                          {
                                              File.Delete(path);
                                          }

                                          try
                                          {
                                              bitmap = new Bitmap(img, new System.Drawing.Size(1024, height));
                                          }
                                          catch (Exception ex)
                                          {
                                          }
                                          if (bitmap != null)
                                          {
                                              bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);
                                              bitmap.Dispose();

                                              fileName = path;
                                          }

                                      }




                                  }
                                  MemoryManage.minimizeMemory();
                                  //define current File
                                  lastOpened = fileName;
                                  // lastOpened and lastApply are set on the worker thread. Until
                                  // this point, the effect, reset and undo buttons still see the
                                  // previous lastOpened, or null on the first open.
                                  lastApply = fileName;

                                  //selection image open
                                  Dispatcher.BeginInvoke(new Action(() =>
                                  {



                                      drawingCanvas.DeleteAll();

                                      // Besides returning the stored text, ReadDefaultEffect makes
                                      // sure the gmic update file exists in application data, so
                                      // that copy happens before conversion 0 is queued.
                                      string defaultEffect = ReadDefaultEffect();

                                          // This nested BeginInvoke is queued behind the item now
                                          // running, so it runs after the hiding and layout pass
                                          // below. The background is therefore set, and conversion
                                          // 0 started, after SetProgressBarVisibility has hidden
                                          // the texts.
                                          Dispatcher.BeginInvoke(new Action(() =>
                                          {
                                              drawingCanvas.DeleteAll();
                                              drawingCanvas.SetBackground(lastOpened);
                                              ApplyEffect(0, null);
                                              // Shown again after ApplyEffect's call to
                                              // SetProgressBarVisibility hid it. The upload notice
                                              // replaces the update notice set when the dialog
                                              // closed.
                                              progressbartext_Update.Visibility = Visibility.Visible;

                                              progressbartext_Update.Visibility = Visibility.Visible;
                                              progressbartext_Update.Text = "\r\n We upload your image...Please wait..\r\n";

                                          }));

                                      MemoryManage.minimizeMemory();
                                      SetProgressBarVisibility(Visibility.Collapsed, null, false);
                                      MemoryManage.minimizeMemory();

                                      drawingCanvas.UpdateLayout();

                                  }));
                              });

                // Both branches drop the builder and dialog references and force a full
                // collection, whether or not a file was chosen.
                sb.Clear();
                 sb = null;
                 dlg = null;
                 GC.Collect();
            }
            else
            {
                sb.Clear();
                sb = null;
                dlg = null;
                GC.Collect();
            }


        }

        /// <summary>
        /// With maxWidth and maxHeight of 800, a 4000x3000 image gives ratios 0.2 and 0.267; 0.2
        /// wins and the thumbnail is 800x600. A 400x300 image keeps ratio 1 and stays 400x300.
        /// Sizes are truncated to int, and the caller owns the returned image.
        /// </summary>
        public static System.Drawing.Image ResizeImage(int maxWidth, int maxHeight, System.Drawing.Image Image)
        {
            var origWidth = Image.Width;
            var origHeight = Image.Height;
            // Fitted inside the maximum size, keeping the aspect ratio; a smaller image keeps its
            // size.
            var ratio = Math.Min(1.0, Math.Min((double)maxWidth / origWidth, (double)maxHeight / origHeight));

            return Image.GetThumbnailImage((int)(origWidth * ratio), (int)(origHeight * ratio), null, IntPtr.Zero);
        }

        /// <summary>
        /// Draws the whole image stretched to exactly size, ignoring aspect ratio, with bicubic
        /// sampling: 400x300 drawn into 200x200 is squashed horizontally. The Graphics is disposed
        /// here; the returned bitmap belongs to the caller.
        /// </summary>
        public System.Drawing.Image resizeImage(System.Drawing.Image imgToResize, System.Drawing.Size size)
        {
            int targetWidth = size.Width;
            int targetHeight = size.Height;

            Bitmap b = new Bitmap(targetWidth, targetHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

            g.DrawImage(imgToResize, 0, 0, targetWidth, targetHeight);
            g.Dispose();

            return b;
        }

        /// <summary>
        /// Slides a pinned panel to a stored margin when the mouse leaves it. The panel's Tag must
        /// hold its pin ToggleButton, and the pin's Tag a Thickness, or the casts throw. The
        /// animation waits 600 ms, then runs for 400 ms, accelerating throughout, and HoldEnd keeps
        /// the final margin. An unchecked pin leaves the panel where it is.
        /// </summary>
        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            StackPanel stackPanel = sender as StackPanel;
            ToggleButton pin = stackPanel.Tag as ToggleButton;

            Thickness targetMargin = (Thickness)pin.Tag;


            if (pin.IsChecked == true)
            {
                 ThicknessAnimation ani = new ThicknessAnimation(targetMargin, new Duration(new TimeSpan(0, 0, 0, 0, 400)), FillBehavior.HoldEnd);
                ani.BeginTime = new TimeSpan(0, 0, 0, 0, 600);
                ani.AccelerationRatio = 1;
                stackPanel.BeginAnimation(MarginProperty, ani);
            }
        }

        /// <summary>
        /// Reset converts lastApply again with effect id 307. ApplyEffect never changes lastApply
        /// and shows only its own copy. So this starts again from the image the last conversion
        /// began with, not from what the canvas shows now.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (lastOpened != null)
            {
                SetProgressBarVisibility(Visibility.Visible, null, false);

                ApplyEffect(307, null);



                MemoryManage.minimizeMemory();
                Button_Undo.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Undo has the same body as Button_Click_2, so both buttons run effect 307 on lastApply.
        /// Button_Undo stays hidden until DoAction shows it after this conversion.
        /// </summary>
        private void Button_undo(object sender, RoutedEventArgs e)
        {
            if (lastOpened != null)
            {
                SetProgressBarVisibility(Visibility.Visible, null, false);

                ApplyEffect(307, null);

                MemoryManage.minimizeMemory();
                Button_Undo.Visibility = Visibility.Hidden;
            }
        }

        private void UpdateIcons(string lastOpened)
        {
            Task.Factory
                .StartNew(() =>
                              {
                              });

            Task.Factory
                .StartNew(() =>
                {
                });

            MemoryManage.minimizeMemory();
        }

        /// <summary>
        /// Encodes m as JPEG into memory and shows it as the thumbnail of the item at index tVal in
        /// toolBox. The item there must be a Button whose Content is an Image, or an as-cast gives
        /// null and the assignment throws.
        /// </summary>
        private void ProcessImage(Bitmap m, Toolbox toolBox, int tVal)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                m.Save(memory, System.Drawing.Imaging.ImageFormat.Jpeg);

                // Save leaves the position at the end of the data, so the stream is rewound before
                // the decoder reads it.
                memory.Position = 0;

                var bitmap = new System.Windows.Media.Imaging.BitmapImage();

                bitmap.BeginInit();
                bitmap.StreamSource = memory;
                // OnLoad makes EndInit read the whole stream, so the BitmapImage stays usable
                // after the using block disposes the stream.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();

                var ctrl = toolBox.Items[tVal] as Button;
                var im = ctrl.Content as System.Windows.Controls.Image;
                im.Source = bitmap;
            }

            MemoryManage.minimizeMemory();
        }

        /// <summary>
        /// Prints the canvas image at its own size, centred on the printable area. X and Y are half
        /// the leftover space: an 816-wide area and a 600-wide image give X = 108. Math.Max keeps
        /// an image larger than the area at the top-left edge rather than at a negative offset; no
        /// scaling is applied.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog dialog = new PrintDialog();

            // ShowDialog returns bool?, and GetValueOrDefault treats a null result like cancel.
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                var bitmapSource = drawingCanvas.GetImageSource();

                var visual = new DrawingVisual();
                var context = visual.RenderOpen();
                context.DrawImage(bitmapSource, new Rect
                {
                    Width = bitmapSource.Width,
                    Height = bitmapSource.Height,
                    X = Math.Max(0, (dialog.PrintableAreaWidth - bitmapSource.Width) / 2),
                    Y = Math.Max(0, (dialog.PrintableAreaHeight - bitmapSource.Height) / 2)
                });
                context.Close();

                // The string is the job description shown in the print queue.
                dialog.PrintVisual(visual, "My Image");
            }
        }

        /// <summary>
        /// Shares the current canvas. A login dialog is shown when there is no session. Only if a
        /// session exists afterwards is the canvas exported to a temp JPEG and uploaded on a
        /// BackgroundWorker. Closing the dialog without logging in ends the handler with nothing
        /// exported.
        /// </summary>
        private void btnShare_Click(object sender, RoutedEventArgs e)
        {
            if (!fbLogin.IsLoggedIn)
            {
                fbLogin.ShowDialog();
            }
           
            if (fbLogin.IsLoggedIn)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += worker_DoWork;
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;

                SetProgressBarVisibility(Visibility.Visible, null, false);

                var image = drawingCanvas.ExportToImage();
                // The path goes into the field, not a local, because worker_DoWork reads it on the
                // worker thread. The same .tmp to .jpg renaming as in btnSave_Click applies.
                tempSForUpload = Path.GetTempFileName();
                tempSForUpload = tempSForUpload.Substring(0, tempSForUpload.Length - 3) + "jpg";

                image.Save(tempSForUpload, ImageFormat.Jpeg);


                image.Dispose();


                // Started only after the file is saved and the image disposed, so the worker reads
                // a complete JPEG.
                worker.RunWorkerAsync();
            }

        }

        /// <summary>
        /// Runs on the UI thread after the upload. e.Result is always a bool, because worker_DoWork
        /// sets it on every path. The progress text is hidden whether or not the post succeeded.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
          bool result=  (bool)e.Result;

          SetProgressBarVisibility(Visibility.Hidden, null, true);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Preset to false so the result is defined even if PostImage throws before
                // assigning.
                e.Result = false;

                // The second argument becomes the message text of the photo post.
                e.Result=  PostImage(fbLogin.AccessToken, "https://www.facebook.com/examplepage", tempSForUpload);
            }
            catch (Exception ex)
            {
                e.Result = false;
            }
        }

        /// <summary>
        /// Posts the file at ImagePath to the /me/photos endpoint of the Graph API, with Status as
        /// its message. Returns true when Post returns without throwing, and false for any
        /// exception, including a missing file at File.OpenRead. The stream closes when the using
        /// block ends, after Post has returned.
        /// </summary>
        public bool PostImage(string AccessToken, string Status, string ImagePath)
        {
            try
            {
                FacebookClient client = new FacebookClient(AccessToken);

                using (FileStream fs = File.OpenRead(ImagePath))
                {
                    var task = client.Post("/me/photos", new
                    {
                        message = Status,
                        file = new FacebookMediaStream
                            {
                                ContentType = "image/jpg",
                                FileName = Path.GetFileName(ImagePath)
                            }.SetValue(fs)
                    });
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Cartoonize flattens the canvas into a temp JPEG, makes it the next input, and runs
        /// effect id 306 on it. Unlike the effect buttons, it does not check lastOpened. It creates
        /// the tempfiles folder itself because ApplyEffect copies into it.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e) // cartoonize
        {
            CartoonizeHelper.DeleteEffectImages();



            if (!Directory.Exists(MainExecutablesPath1 + "FXCartoonizer\\tempfiles"))
            {
                Directory.CreateDirectory(MainExecutablesPath1 + "FXCartoonizer\\tempfiles");
            }

            SetProgressBarVisibility(Visibility.Visible, "Done", false);
            MainWindow mainWindow = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;
            mainWindow.SetProgressBarVisibility(Visibility.Visible, "Done", false);

            // Same export as in btnSave_Click: the .tmp name from GetTempFileName is reused with a
            // jpg ending, and the exported image is disposed after saving.
            var image = drawingCanvas.ExportToImage();
            string tempSForUpload = Path.GetTempFileName();
            tempSForUpload = tempSForUpload.Substring(0, tempSForUpload.Length - 3) + "jpg";

            image.Save(tempSForUpload, ImageFormat.Jpeg);


            image.Dispose();


            lastApply = tempSForUpload;
            //selection image open
            drawingCanvas.DeleteAll();
            drawingCanvas.SetBackground(lastApply);




            ApplyEffectButton.Visibility = Visibility.Hidden;
            Button_Undo.Visibility = Visibility.Hidden;
            MemoryManage.minimizeMemory();
            // Started after the canvas background is set, so the converted result replaces the
            // flattened image when the worker finishes.
            ApplyEffect(306, null);
        }

        /// <summary>
        /// Flattens the canvas into a temp JPEG and makes it both the background and lastApply,
        /// with no conversion. Later effects, reset and undo then start from the image as drawn
        /// now.
        /// </summary>
        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            SetProgressBarVisibility(Visibility.Visible, "Done", false);

            var image = drawingCanvas.ExportToImage();
            string tempSForUpload = Path.GetTempFileName();
            tempSForUpload = tempSForUpload.Substring(0, tempSForUpload.Length - 3) + "jpg";

            image.Save(tempSForUpload, ImageFormat.Jpeg);


            image.Dispose();


            lastApply = tempSForUpload;
            //selection image open
            drawingCanvas.DeleteAll();
            drawingCanvas.SetBackground(lastApply);




            ApplyEffectButton.Visibility = Visibility.Hidden;
            Button_Undo.Visibility = Visibility.Hidden;
            MemoryManage.minimizeMemory();
        }

        /// <summary>
        /// Returns the first line of FXCartoonizer.txt in the FXCartoonizer_update application-data
        /// folder, or an empty string when the file is missing. An existing empty file gives null,
        /// since ReadLine returns null at end of stream. When update203.gmic is missing from the
        /// gmic application-data folder, it is copied in from u203g in the GetGmicExecutablePath
        /// folder; that copy throws if the source is absent.
        /// </summary>
        public static string ReadDefaultEffect()
        {
            string updateVersion = "";
            string folderApp = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\FXCartoonizer_update\\";
            if (!System.IO.Directory.Exists(folderApp))
            {
                System.IO.Directory.CreateDirectory(folderApp);
            }
            //update file
            if (System.IO.Directory.Exists(folderApp))
            {
                string filePath = folderApp + "FXCartoonizer.txt";

                if (System.IO.File.Exists(filePath))
                {
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        updateVersion = sr.ReadLine();
                    }
                }
            }

            string gmicFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\gmic\\";
            if (!System.IO.Directory.Exists(gmicFolder))
            {
                System.IO.Directory.CreateDirectory(gmicFolder);
            }

            // Only its existence is checked, so a file already present is never replaced here.
            string gmicUpdateFile = gmicFolder + "update203.gmic";
            if (!System.IO.File.Exists(gmicUpdateFile))
            {
                string pathGmic = GetGmicExecutablePath();

                System.IO.File.Copy(pathGmic + "\\u203g", gmicUpdateFile, true);
            }

            return updateVersion;
        }

        /// <summary>
        /// Overwrites FXCartoonizer.txt with effectName and no line ending. ReadDefaultEffect reads
        /// back only the first line, so a name containing a line break comes back cut at that
        /// break.
        /// </summary>
        public static void SaveDefaultEffect(string effectName)
        {
            string folderApp = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\FXCartoonizer_update\\";
            if (!System.IO.Directory.Exists(folderApp)) System.IO.Directory.CreateDirectory(folderApp);
            string filePath = folderApp + "FXCartoonizer.txt";
            // With append set to false, the writer truncates the file, so only the latest name is
            // kept.
            using (StreamWriter sw = new StreamWriter(filePath, false))
            {
                sw.Write(effectName);
            }
        }
    }
}

/*
 * Drives the cartoonizer editor's main view. It fills the effect, border and frame toolboxes,
 * opens a picture, runs numbered effects on a copy of it through CartoonizeHelper and external
 * tool files, and saves, prints or posts the canvas. Two paths carry the editing state: lastOpened
 * holds the opened picture (downsized when wide), and lastApply holds the picture the next
 * conversion starts from. ApplyEffect copies lastApply to a new temp file, converts it on a pool
 * thread and sends the result to the canvas through the dispatcher, after InitCartoonizer has
 * unpacked the tools once per process into the folder held in MainExecutablesPath. After each
 * conversion, UpdateIcons reloads the toolbox button pictures on five parallel tasks from JPEG
 * files in CartoonizeHelper.path. Registration state from Secure decides how saving works and
 * which message the parent MainWindow shows, and a fixed list of effect numbers is refused
 * outright.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Silverwiz.Expander;
using Cartoonizer.ToolsLib;
using Cartoonizer.ToolsLib.Designer;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Reflection;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Drawing.Imaging;
using ImageCartoonizerPremium.Properties;
using Bitmap = System.Drawing.Bitmap;

namespace ImageCartoonizerPremium.View
{
    public partial class MainControl : UserControl
    {
        public static string FFMPEG_EXE_NAME = "ffmpeg.exe";
        /// <summary>
        /// Public static tool file names. ct.exe is also one of the target names InitCartoonizer
        /// writes into MainExecutablesPath.
        /// </summary>
        public static string CONVERT_EXE_NAME = "ct.exe";
        /// <summary>
        /// Becomes true only at the very end of InitCartoonizer, after the last tool file has been
        /// copied. While it is false, the next InitCartoonizer call unpacks everything again into a
        /// new random folder.
        /// </summary>
        public static bool IS_INITIALIZED = false;
        /// <summary>
        /// Path of the picture the next conversion starts from. ApplyEffect copies this file and
        /// never assigns the field, so it keeps naming the input of the last effect. The open,
        /// reset, save and flatten handlers are what move it. It is empty until a picture is
        /// opened.
        /// </summary>
        string lastApply = string.Empty;
        /// <summary>
        /// Path of the opened picture, or of its 1800-pixel-wide copy when the file was wider. It
        /// stays null until ShowOpenDialog's task has run, and the effect, reset and undo handlers
        /// do nothing while it is null.
        /// </summary>
        string lastOpened = null;
        /// <summary>
        /// A single login window kept for the control's lifetime, so a login made for one share is
        /// still in place for the next.
        /// </summary>
        FacebookLogin fbLogin = new FacebookLogin();
        /// <summary>
        /// Carries the exported JPEG path from btnShare_Click to worker_DoWork. It is written
        /// before RunWorkerAsync starts the worker, so the worker always sees the current path.
        /// </summary>
        string tempSForUpload = "";
        public MainControl() {
            InitializeComponent();
        }

        private void btnTool_Click(object sender, RoutedEventArgs e) {
            // The button's Tag text must match a ToolType member name exactly. Enum.Parse is used
            // without ignoreCase, so any other text, or a different letter case, throws
            // ArgumentException.
            drawingCanvas.Tool = (ToolType)Enum.Parse(typeof(ToolType), ((ToggleButton)sender).Tag.ToString());
        }

        // called when render zoom control value changed..
        private void zoomControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // The slider runs at twice the percent shown. Example: a value of 150 gives
            // Math.Round(75) / 100 = 0.75 scale and the text '75%'. Math.Round rounds halves to
            // even, so 101 gives 50.5, which rounds to 50 and a 0.5 scale.
            drawingCanvas.ActualScale = Math.Round(e.NewValue / 2) / 100;
            // ValueChanged can fire while the XAML is still being loaded, before zoomText has been
            // assigned, hence the null check.
            if (zoomText != null)
                zoomText.Text = string.Format("{0}%", Math.Round(e.NewValue / 2, 0));
        }

        /// <summary>
        /// Slider_ValueChanged, Slider_ValueChanged_1 and sliderC_ValueChanged all read every
        /// slider and push the full set. Whichever slider moved, the canvas receives all five
        /// values together.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            int saturation = (int)slider1.Value;
            int lightness = (int)slider2.Value;
            int hue = (int)slider3.Value;
            // The cast binds before the division, so the slider value is truncated first and then
            // halved with integer division. Example: 101.7 becomes 101, then 50.
            int brightness = (int)sliderB.Value / 2;
            int contrast = (int)sliderC.Value;
            drawingCanvas.AdjustBrightness(brightness, contrast, saturation, lightness, hue);
        }

        /// <summary>
        /// Handles the Click event of the ButtonOpen control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e) {
            // ShowOpenDialog loads the picture on a pool thread, so this call returns before the
            // picture is on the canvas.
            ShowOpenDialog();

            // These three are shown whether or not the dialog was confirmed. On OK, ShowOpenDialog
            // also shows them itself.
            ApplyEffectButton1.Visibility = Visibility.Visible;
            Menu.Visibility = Visibility.Visible;
            effectsPanelPin.Visibility = Visibility.Visible;
        }
                
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // The designer has no packed resources or tool files to load, so no toolbox is built
            // there.
            if(DesignerProperties.GetIsInDesignMode(this))
                return;

            // FindResource throws if no EffectsButtonSkin style is in scope, which stops every
            // toolbox below from filling.
            Style toolBoxButtonStyle = (Style)FindResource("EffectsButtonSkin");

            // Sticker pictures go in as plain Image items with no Tag and no Click handler, unlike
            // the button toolboxes below.
            foreach(string filePath in new string[] { 
                    "other/other.png","other/other_02.png","other/other_03.png","other/other_04.png","other/other_05.png","other/other_06.png","other/other_07.png","other/other_08.png","other/other_09.png","other/other_10.png","other/other_11.png","other/other_12.png","other/other_13.png","other/other_14.png","other/other_15.png","other/other_16.png","other/other_17.png","other/other_18.png","other/other_19.png","other/other_20.png","other/other_21.png","other/other_22.png","other/other_23.png","other/other_24.png","other/other_25.png","other/other_26.png","other/other_27.png","other/other_28.png","other/other_29.png","other/other_30.png","other/other_31.png","other/other_32.png","other/other_33.png","eyes/eye.png","eyes/eye_02.png","eyes/eye_03.png","eyes/eye_04.png","eyes/eye_05.png","eyes/eye_06.png","eyes/eye_07.png","eyes/eye_08.png","eyes/eye_09.png","eyes/eye_10.png","eyes/eye_11.png","eyes/eye_12.png","eyes/eye_13.png","eyes/eye_14.png","eyes/eye_15.png","eyes/eye_16.png","eyes/eye_17.png","eyes/eye_18.png","eyes/eye_19.png","eyes/eye_20.png","eyes/eye_21.png","eyes/eye_22.png","eyes/eye_23.png","eyes/eye_24.png","eyes/eye_25.png","eyes/eye_26.png","eyes/eye_27.png","eyes/eye_28.png","eyes/eye_29.png","eyes/eye_30.png","eyes/eye_31.png","eyes/eye_32.png","eyes/eye_33.png","eyes/eye_34.png","eyes/eye_35.png","eyes/eye_36.png","eyes/eye_37.png","eyes/eye_38.png","eyes/eye_39.png","eyes/eye_40.png","eyes/eye_41.png","eyes/eye_42.png","eyes/eye_43.png","eyes/eye_44.png","eyes/eye_45.png","eyes/eye_46.png","eyes/eye_47.png","eyes/eye_48.png","eyes/eye_49.png","eyes/eye_50.png","eyes/eye_51.png","eyes/eye_52.png","eyes/eye_53.png","eyes/eye_54.png","eyes/eye_55.png","eyes/eye_56.png","eyes/eye_57.png","eyes/eye_58.png","eyes/eye_59.png","eyes/eye_60.png","eyes/eye_61.png","eyes/eye_62.png","eyes/eye_63.png","eyes/eye_64.png","eyes/eye_65.png","eyes/eye_66.png","eyes/eye_67.png","eyes/eye_68.png","eyes/eye_69.png","eyes/eye_70.png","eyes/eye_71.png","eyes/eye_72.png","eyes/eye_73.png","eyes/eye_74.png","eyes/eye_75.png","eyes/eye_76.png","eyes/eye_77.png","eyes/eye_78.png","eyes/eye_79.png","eyes/eye_80.png","eyes/eye_81.png","eyes/eye_82.png","eyes/eye_83.png","eyes/eye_84.png","eyes/eye_85.png","eyes/eye_86.png","eyes/eye_87.png","eyes/eye_88.png","eyes/eye_89.png","eyes/eye_90.png","eyes/eye_91.png","eyes/eye_92.png","eyes/eye_93.png","eyes/eye_94.png","eyes/eye_95.png","eyes/eye_96.png","eyes/eye_97.png","eyes/eye_98.png","eyes/eye_99.png","eyes/eye_100.png","eyes/eye_101.png","eyes/eye_102.png","eyes/eye_103.png","eyes/eye_104.png","eyes/eye_105.png","eyes/eye_106.png","eyes/eye_107.png","eyes/eye_108.png","eyes/eye_109.png","mouth/mouth.png","mouth/mouth_02.png","mouth/mouth_03.png","mouth/mouth_04.png","mouth/mouth_05.png","mouth/mouth_06.png","mouth/mouth_07.png","mouth/mouth_08.png","mouth/mouth_09.png","mouth/mouth_10.png","mouth/mouth_11.png","mouth/mouth_12.png","mouth/mouth_13.png","mouth/mouth_14.png","mouth/mouth_15.png","mouth/mouth_16.png","mouth/mouth_17.png","mouth/mouth_18.png","mouth/mouth_19.png","mouth/mouth_20.png","mouth/mouth_21.png","mouth/mouth_22.png","mouth/mouth_23.png","mouth/mouth_24.png","mouth/mouth_25.png","mouth/mouth_26.png","mouth/mouth_27.png","mouth/mouth_28.png","mouth/mouth_29.png","mouth/mouth_30.png","mouth/mouth_31.png","mouth/mouth_32.png","mouth/mouth_33.png","mouth/mouth_34.png","mouth/mouth_35.png","mouth/mouth_36.png","mouth/mouth_37.png","mouth/mouth_38.png","mouth/mouth_39.png","hair/hair.png","hair/hair_02.png","hair/hair_03.png","hair/hair_04.png","hair/hair_05.png","hair/hair_06.png","hair/hair_07.png","hair/hair_08.png","hair/hair_09.png","hair/hair_10.png","hair/hair_11.png","hair/hair_12.png","hair/hair_13.png","hair/hair_14.png","hair/hair_15.png","hair/hair_16.png","hair/hair_17.png","hair/hair_18.png","hair/hair_19.png","hair/hair_20.png","hair/hair_21.png","hair/hair_22.png","hair/hair_23.png","hair/hair_24.png","hair/hair_25.png","hair/hair_26.png","hair/hair_27.png","hair/hair_28.png","hair/hair_29.png","hair/hair_30.png","hair/hair_31.png","hair/hair_32.png","hair/hair_33.png","hair/hair_34.png","hair/hair_35.png","hair/hair_36.png","hair/hair_37.png","hair/hair_38.png","hair/hair_39.png","hair/hair_40.png","hair/hair_41.png","hair/hair_42.png","hair/hair_43.png","hair/hair_44.png","hair/hair_45.png","hair/hair_46.png","hair/hair_47.png","hair/hair_48.png","hair/hair_49.png","hair/hair_50.png","hair/hair_51.png","hair/hair_52.png","hair/hair_53.png","hair/hair_54.png","hair/hair_55.png","hair/hair_56.png","hair/hair_57.png","hair/hair_58.png","hair/hair_59.png","hair/hair_60.png","hair/hair_61.png","hair/hair_62.png","hair/hair_63.png","hair/hair_64.png","hair/hair_65.png","hair/hair_66.png","hair/hair_67.png","hair/hair_68.png","hair/hair_69.png","hair/hair_70.png","hair/hair_71.png","hair/hair_72.png","hair/hair_73.png","hair/hair_74.png","hair/hair_75.png","hair/hair_76.png","hair/hair_77.png","hair/hair_78.png","hair/hair_79.png","hair/hair_80.png","hair/hair_81.png","hair/hair_82.png","hair/hair_83.png","hair/hair_84.png","hair/hair_85.png","hair/hair_86.png","hair/hair_87.png","hair/hair_88.png","hair/hair_89.png","hair/hair_90.png","hair/hair_91.png","hair/hair_92.png","hair/hair_93.png","hair/hair_94.png","hair/hair_95.png","hair/hair_96.png","hair/hair_97.png","hair/hair_98.png","hair/hair_99.png","hair/hair_100.png","hair/hair_101.png","hair/hair_102.png","hair/hair_103.png","hair/hair_104.png","hair/hair_105.png","hair/hair_106.png","hair/hair_107.png","dress_hat/dress.png","dress_hat/dress_02.png","dress_hat/dress_03.png","dress_hat/dress_04.png","dress_hat/dress_05.png","dress_hat/dress_06.png","dress_hat/dress_07.png","dress_hat/dress_08.png","dress_hat/dress_09.png","dress_hat/dress_10.png","dress_hat/dress_11.png","dress_hat/dress_12.png","dress_hat/dress_13.png","dress_hat/dress_14.png","dress_hat/dress_15.png","dress_hat/dress_16.png","dress_hat/dress_17.png","dress_hat/dress_18.png","dress_hat/dress_19.png","dress_hat/dress_20.png","dress_hat/dress_21.png","dress_hat/dress_22.png","dress_hat/dress_23.png","dress_hat/dress_24.png","dress_hat/dress_25.png","dress_hat/dress_26.png","dress_hat/dress_27.png","dress_hat/dress_28.png","dress_hat/dress_29.png","dress_hat/dress_30.png","dress_hat/dress_31.png","dress_hat/dress_32.png","dress_hat/dress_33.png","dress_hat/dress_34.png","dress_hat/dress_35.png","dress_hat/dress_36.png","dress_hat/dress_37.png","dress_hat/dress_38.png","dress_hat/dress_39.png","dress_hat/dress_40.png","dress_hat/dress_41.png","dress_hat/dress_42.png","dress_hat/dress_43.png","dress_hat/dress_44.png","dress_hat/dress_45.png","dress_hat/dress_46.png","dress_hat/dress_47.png","dress_hat/dress_48.png","dress_hat/dress_49.png","dress_hat/dress_50.png","dress_hat/dress_51.png","dress_hat/dress_52.png","dress_hat/dress_53.png","dress_hat/dress_54.png","dress_hat/dress_55.png","dress_hat/dress_56.png","dress_hat/dress_57.png","dress_hat/dress_58.png","dress_hat/dress_59.png","dress_hat/dress_60.png","dress_hat/dress_61.png","dress_hat/dress_62.png","dress_hat/dress_63.png","dress_hat/dress_64.png","dress_hat/dress_65.png","dress_hat/dress_66.png","dress_hat/dress_67.png","dress_hat/dress_68.png","dress_hat/dress_69.png","dress_hat/dress_70.png","dress_hat/dress_71.png","dress_hat/dress_72.png","dress_hat/dress_73.png","dress_hat/dress_74.png","dress_hat/dress_75.png","dress_hat/dress_76.png","dress_hat/dress_77.png","dress_hat/dress_78.png"
									})
            {
                // BeginInit and EndInit bracket the property set, so the image loads from the
                // UriSource given in between.
                var myBitmapImage = new BitmapImage();
                myBitmapImage.BeginInit();
                // Pack URI into this assembly's Resources folder. Each file must be compiled into
                // the assembly under exactly this relative path.
                myBitmapImage.UriSource = new Uri(string.Format("pack://application:,,,/ImageCartoonizerPremium;component/Resources/{0}", filePath));
                myBitmapImage.EndInit();

                toolboxObjects.Items.Add(new Image()  { IsHitTestVisible = false, Source = myBitmapImage, Stretch = System.Windows.Media.Stretch.Uniform });
            }

            // Border, effect and edge files carry their effect number in the file name. Each of
            // their buttons takes that number as its Tag, and button_Click hands the Tag on to
            // ApplyEffect.
            foreach(string filePath in new string[] { 
                                    "borders/effet102.png","borders/effet114.png","borders/effet115.png","borders/effet116.png","borders/effet117.png","borders/effet118.png","borders/effet119.png","borders/effet120.png","borders/effet121.png","borders/effet122.png","borders/effet123.png","borders/effet124.png","borders/effet125.png","borders/effet126.png","borders/effet127.png","borders/effet69.png","borders/effet70.png","borders/effet71.png","borders/effet72.png","borders/effet73.png","borders/effet74.png","borders/effet75.png","borders/effet76.png","borders/effet77.png","borders/effet78.png","borders/effet79.png","borders/effet80.png","borders/effet81.png","borders/effet82.png","borders/effet83.png","borders/effet84.png","borders/effet85.png","borders/effet86.png","borders/effet87.png","borders/effet88.png","borders/effet89.png","borders/effet90.png","borders/effet91.png","borders/effet92.png","borders/effet93.png","borders/effet94.png","borders/effet95.png","borders/effet96.png","borders/effet97.png","borders/effet98.png","borders/effet99.png","borders/effet100.png","borders/effet101.png"
            }) {
                // Both prefixes, 'borders/effet' and 'effects/effet', are 13 characters long.
                // Cutting at the dot and then skipping 13 characters leaves just the number:
                // 'borders/effet102.png' becomes 'borders/effet102', then '102', then 102. A name
                // with a prefix of a different length would make int.Parse throw.
                string x = filePath.Substring(0, filePath.IndexOf('.'));
                x = x.Substring(13);
                int effectValue = int.Parse(x);
                var myBitmapImage = new BitmapImage();
                myBitmapImage.BeginInit();
                myBitmapImage.UriSource = new Uri(string.Format("pack://application:,,,/ImageCartoonizerPremium;component/Resources/{0}", filePath));
                myBitmapImage.EndInit();
                // IsHitTestVisible is false on the inner Image, so mouse hits go to the Button
                // beneath it rather than to the picture.
                Button button = new Button() { Tag = effectValue, Style = toolBoxButtonStyle, Content = new Image() { IsHitTestVisible = false, Source = myBitmapImage, Stretch = System.Windows.Media.Stretch.Uniform } };
                button.Click += button_Click;
                toolBoxBorders.Items.Add(button);
            }

            // Tags in this list run from 1 to 233 with gaps. UpdateIcons later uses each button's
            // position in toolboxEffects, not its tag, so reordering this list changes which
            // button each preview lands on.
            foreach(string filePath in new string[] { 
                                    "effects/effet1.jpg","effects/effet2.jpg","effects/effet3.jpg","effects/effet4.jpg","effects/effet5.jpg","effects/effet6.jpg","effects/effet7.jpg","effects/effet9.jpg","effects/effet10.jpg","effects/effet11.jpg","effects/effet12.jpg","effects/effet13.jpg","effects/effet14.jpg","effects/effet15.jpg","effects/effet16.jpg","effects/effet17.jpg","effects/effet18.jpg","effects/effet19.jpg","effects/effet20.jpg","effects/effet21.jpg","effects/effet23.jpg","effects/effet27.jpg","effects/effet28.jpg","effects/effet29.jpg","effects/effet30.jpg","effects/effet31.jpg","effects/effet32.jpg","effects/effet34.jpg","effects/effet35.jpg","effects/effet36.jpg","effects/effet37.jpg","effects/effet38.jpg","effects/effet39.jpg","effects/effet40.jpg","effects/effet41.jpg","effects/effet42.jpg","effects/effet43.jpg","effects/effet44.jpg","effects/effet45.jpg","effects/effet46.jpg","effects/effet47.jpg","effects/effet48.jpg","effects/effet49.jpg","effects/effet50.jpg","effects/effet51.jpg","effects/effet52.jpg","effects/effet53.jpg","effects/effet54.jpg","effects/effet55.jpg","effects/effet56.jpg","effects/effet57.jpg","effects/effet58.jpg","effects/effet59.jpg","effects/effet60.jpg","effects/effet61.jpg","effects/effet62.jpg","effects/effet63.jpg","effects/effet64.jpg","effects/effet65.jpg","effects/effet140.jpg","effects/effet141.jpg","effects/effet142.jpg","effects/effet143.jpg","effects/effet144.jpg","effects/effet145.jpg","effects/effet146.jpg","effects/effet147.jpg","effects/effet148.jpg","effects/effet149.jpg","effects/effet150.jpg","effects/effet151.jpg","effects/effet152.jpg","effects/effet153.jpg","effects/effet154.jpg","effects/effet155.jpg","effects/effet156.jpg","effects/effet157.jpg","effects/effet158.jpg","effects/effet159.jpg","effects/effet160.jpg","effects/effet161.jpg","effects/effet162.jpg","effects/effet163.jpg","effects/effet164.jpg","effects/effet165.jpg","effects/effet166.jpg","effects/effet167.jpg","effects/effet168.jpg","effects/effet169.jpg","effects/effet170.jpg","effects/effet171.jpg","effects/effet172.jpg","effects/effet173.jpg","effects/effet174.jpg","effects/effet177.jpg","effects/effet178.jpg","effects/effet179.jpg","effects/effet180.jpg","effects/effet181.jpg","effects/effet182.jpg","effects/effet183.jpg","effects/effet184.jpg","effects/effet186.jpg","effects/effet187.jpg","effects/effet188.jpg","effects/effet189.jpg","effects/effet190.jpg","effects/effet191.jpg","effects/effet192.jpg","effects/effet208.jpg","effects/effet209.jpg","effects/effet211.jpg","effects/effet212.jpg","effects/effet213.jpg","effects/effet214.jpg","effects/effet219.jpg","effects/effet220.jpg","effects/effet221.jpg","effects/effet222.jpg","effects/effet223.jpg","effects/effet224.jpg","effects/effet225.jpg","effects/effet226.jpg","effects/effet227.jpg","effects/effet228.jpg","effects/effet229.jpg","effects/effet230.jpg","effects/effet231.jpg","effects/effet232.jpg","effects/effet233.jpg"
									}) {
                string x = filePath.Substring(0, filePath.IndexOf('.'));
                x = x.Substring(13);
                int effectValue = int.Parse(x);
                var myBitmapImage = new BitmapImage();
                myBitmapImage.BeginInit();
                myBitmapImage.UriSource = new Uri(string.Format("pack://application:,,,/ImageCartoonizerPremium;component/Resources/{0}", filePath));
                myBitmapImage.EndInit();
                Button button = new Button() { Tag = effectValue, Style = toolBoxButtonStyle, Content = new Image() { IsHitTestVisible = false, Source = myBitmapImage, Stretch = System.Windows.Media.Stretch.Uniform } };
                button.Click += button_Click;
                toolboxEffects.Items.Add(button);
            }

            // Edge buttons take tags 300 to 342 from their file names.
            foreach(string filePath in new string[] { 
                                    "effects/effet300.jpg","effects/effet301.jpg","effects/effet302.jpg","effects/effet303.jpg","effects/effet304.jpg","effects/effet305.jpg","effects/effet306.jpg","effects/effet307.jpg","effects/effet308.jpg","effects/effet309.jpg","effects/effet310.jpg","effects/effet311.jpg","effects/effet312.jpg","effects/effet313.jpg","effects/effet314.jpg","effects/effet315.jpg","effects/effet316.jpg","effects/effet317.jpg","effects/effet318.jpg","effects/effet319.jpg","effects/effet320.jpg","effects/effet321.jpg","effects/effet322.jpg","effects/effet323.jpg","effects/effet324.jpg","effects/effet325.jpg","effects/effet326.jpg","effects/effet327.jpg","effects/effet328.jpg","effects/effet329.jpg","effects/effet330.jpg","effects/effet331.jpg","effects/effet332.jpg","effects/effet333.jpg","effects/effet334.jpg","effects/effet335.jpg","effects/effet336.jpg","effects/effet337.jpg","effects/effet338.jpg","effects/effet339.jpg","effects/effet340.jpg","effects/effet341.jpg","effects/effet342.jpg"
									}) {
                string x = filePath.Substring(0, filePath.IndexOf('.'));
                x = x.Substring(13);
                int effectValue = int.Parse(x);
                var myBitmapImage = new BitmapImage();
                myBitmapImage.BeginInit();
                myBitmapImage.UriSource = new Uri(string.Format("pack://application:,,,/ImageCartoonizerPremium;component/Resources/{0}", filePath));
                myBitmapImage.EndInit();
                Button button = new Button() { Tag = effectValue, Style = toolBoxButtonStyle, Content = new Image() { IsHitTestVisible = false, Source = myBitmapImage, Stretch = System.Windows.Media.Stretch.Uniform } };
                button.Click += button_Click;
                toolBoxEdge.Items.Add(button);
            }

            // The loop is inclusive, so it makes FILTERS_COUNT + 1 buttons, tagged 1000 to 1000 +
            // FILTERS_COUNT. These buttons, and those in the generated toolboxes below, start with
            // an empty Image that UpdateIcons fills after a conversion.
            for(int i = 1000; i <= 1000 + AForgeHelper.FILTERS_COUNT; ++i) {
                Button button = new Button() { Tag = i, Style = toolBoxButtonStyle, Content = new Image() { IsHitTestVisible = false, Stretch = System.Windows.Media.Stretch.Uniform } };
                button.Click += button_Click;
                toolboxEffects2.Items.Add(button);
            }

            // Generated tag ranges start at 2000, 2100, 2200 and 2300, and they stay apart only
            // while each count is at most 100. Example: with 36 colour effects, the tags run 2000
            // to 2035.
            for(int i = 0; i < AForgeHelper.COLOR_EFFECTS_COUNT; ++i) {
                Button button = new Button() { Tag = i + 2000, Style = toolBoxButtonStyle, Content = new Image() { IsHitTestVisible = false, Stretch = System.Windows.Media.Stretch.Uniform } };
                button.Click += button_Click;
                toolboxColoreffects.Items.Add(button);
            }

            for(int i = 0; i < AForgeHelper.INSTAGRAM_EFFECTS_COUNT; ++i) {
                Button button = new Button() { Tag = i + 2100, Style = toolBoxButtonStyle, Content = new Image() { IsHitTestVisible = false, Stretch = System.Windows.Media.Stretch.Uniform } };
                button.Click += button_Click;
                toolboxInstagramEffects.Items.Add(button);
            }

            // Kids frames take tags from 2200, and the various frames below take tags from 2300.
            // UpdateIcons fills positions 0 to 3 and 0 to 10 of these two toolboxes, so each needs
            // at least that many buttons.
            for(int i = 0; i < AForgeHelper.KIDS_FRAMES_COUNT; ++i) {
                Button button =
                    new Button()
                    {
                        Tag = i + 2200,
                        Style = toolBoxButtonStyle,
                        Content =
                            new Image() { IsHitTestVisible = false, Stretch = System.Windows.Media.Stretch.Uniform }
                    };
                button.Click += button_Click;
                toolboxKidsFrames.Items.Add(button);
            }

            for(int i = 0; i < AForgeHelper.VARIOUS_FRAMES_COUNT; ++i) {
                Button button =
                    new Button()
                    {
                        Tag = i + 2300,
                        Style = toolBoxButtonStyle,
                        Content =
                            new Image() { IsHitTestVisible = false, Stretch = System.Windows.Media.Stretch.Uniform }
                    };
                button.Click += button_Click;
                toolboxVariousFrames.Items.Add(button);
            }
        }

        /// <summary>
        /// Shared Click handler for every generated effect button. The Tag set in
        /// UserControl_Loaded picks the conversion.
        /// </summary>
        void button_Click(object sender, RoutedEventArgs e) {
            Button button = sender as Button;
            if(button != null) {
                // Unboxes the int Tag stored when the button was created. A Tag of any other type
                // would throw InvalidCastException here.
                int effectValue = (int)button.Tag;
                // Tags in this list stop here with a message box and never reach ApplyEffect,
                // whatever the registration state. Example: 140 is listed and is refused, while 1,
                // 27 and every tag from 300 up are not listed and go on to the conversion.
                switch(effectValue) {
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 39:
                    case 40:
                    case 41:
                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                    case 58:
                    case 59:
                    case 60:
                    case 61:
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 140:
                    case 141:
                    case 142:
                    case 143:
                    case 144:
                    case 145:
                    case 146:
                    case 147:
                    case 148:
                    case 149:
                    case 150:
                    case 151:
                    case 152:
                    case 153:
                    case 154:
                    case 155:
                    case 156:
                    case 174:
                    case 177:
                    case 178:
                    case 179:
                    case 180:
                    case 182:
                    case 183:
                    case 184:
                    case 189:
                    case 190:
                    case 191:
                    case 212:
                    case 213:
                    case 219:
                    case 220:
                    case 221:
                    case 222:
                    case 223:
                    case 224:
                    case 225:
                    case 226:
                    case 228:
                    case 230:
                    case 231:
                    case 232:
                    case 233: {
                            // The message is shown and the handler returns before lastOpened is
                            // checked, so a listed effect is refused even when no picture is open.
                            MessageBox.Show("This effect works only from the full version." + Environment.NewLine + "You can unlock it by purchasing the full version from Jaldevo", "Effect locked :(");
                            return;
                        }
                }

                // As for Reset and Undo, nothing is converted before a picture has been opened.
                if((object)lastOpened == null)
                    return;

                // ApplyEffect returns at once, and the conversion runs on a pool thread.
                ApplyEffect(effectValue, null);

                // ApplyEffect hid progressbartext through SetProgressBarVisibility, so the text
                // must be made visible again after that call, not before it.
                progressbartext.Visibility = System.Windows.Visibility.Visible;
                progressbartext.Text = "\r\n Conversion in progress...\r\n(The time required for this operation \r\n depends on the picture size)\r\n Please wait...\r\n ";
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e) {
            SaveFileDialog dlg = new SaveFileDialog();

            StringBuilder sb = new StringBuilder();
            sb.Append("JPG Files (*.jpg)|*.jpg|");
            sb.Append("JPEG Files (*.jpeg)|*.jpeg|");
            sb.Append("PNG Files (*.png)|*.png|");
            sb.Append("GIF Files (*.gif)|*.gif|");
            sb.Append("All picture files|*.jpg;*.png;*.jpeg;*.gif|");
            sb.Append("All files (*.*)|*.*");

            dlg.Filter = sb.ToString();
            // FilterIndex is 1-based, so 5 preselects 'All picture files'.
            dlg.FilterIndex = 5;
            var result = dlg.ShowDialog();
            if(result == true) {
                //Check For  registration
                if(Secure.Instance.IsRegistered != ApplicationStat.Registered) {
                    // Trial path: the current canvas is flattened into a new JPEG that becomes
                    // lastApply. Conversion -1 then runs on that file, and the save waits for the
                    // conversion by riding on its callback.
                    System.Drawing.Image img = drawingCanvas.ExportToImage();
                    string tempS = System.IO.Path.GetTempFileName();
                    // GetTempFileName returns a path ending in '.tmp'. The last three characters
                    // are swapped for 'jpg', so 'X.tmp' becomes 'X.jpg', a different file that
                    // Save then creates.
                    tempS = tempS.Substring(0, tempS.Length - 3) + "jpg";
                    img.Save(tempS, System.Drawing.Imaging.ImageFormat.Jpeg);

                    lastApply = tempS;
                    // Clearing the canvas and setting the flattened file as its background leaves
                    // one layer, matching the file that the conversion reads.
                    drawingCanvas.DeleteAll();
                    drawingCanvas.SetBackground(lastApply);
                    ApplyEffectButton.Visibility = System.Windows.Visibility.Hidden;
                    Button_Undo.Visibility = System.Windows.Visibility.Hidden;

                    // Shows the parent's bar with the text 'Done' before the conversion starts.
                    // ApplyEffect then shows it again without text.
                    SetProgressBarVisibility(System.Windows.Visibility.Visible, "Done", false);
                    var effectId = -1;
                    // The callback runs on the UI thread after the converted picture has been put
                    // on the canvas, because both are queued with BeginInvoke in that order.
                    // SaveToFile therefore exports the converted result.
                    ApplyEffect(effectId, () => {
                        SaveToFile(dlg.FileName);
                    });
                } else {
                    // Registered path: the canvas is written as it is, with no conversion.
                    SaveToFile(dlg.FileName);
                }
            }
        }

        /// <summary>
        /// Saves the canvas as shown (for the trial, the watermarked result that the save's
        /// conversion left on it). The output is always JPEG data at quality 80, whatever
        /// extension the user typed.
        /// </summary>
        private void SaveToFile(string fileName) {

            //From the ImageCodecInfo class, we will retrieve the appropriate ICI for our type by getting all of the current
            //encoders, and looping until FmtID matches our image's RawFormat: 
            System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo = GetEncoderInfo("image/jpeg");

            //Now that we have our encoder, we need to tell it what Quality level to use. Quality levels only apply to JPEGs. 
            //PNG, GIFs, and BMPs will ignore this: 

            System.Drawing.Imaging.EncoderParameters myEncoderParameters = new EncoderParameters(1);

            // The Quality parameter takes a long, hence 80L. GDI+ reads it on a 0 to 100 scale.
            EncoderParameter myEncoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 80L);
            myEncoderParameters.Param[0] = myEncoderParameter;

            // The canvas is exported at save time, so whatever the canvas shows at that moment is
            // what gets written. The exported image is disposed once it has been saved.
            System.Drawing.Image bm = drawingCanvas.ExportToImage();
            bm.Save(fileName, myImageCodecInfo, myEncoderParameters);
            bm.Dispose();
        }

        /// <summary>
        /// Scans the installed GDI+ encoders for an exact MimeType match and returns the first hit,
        /// or null when none matches. SaveToFile passes 'image/jpeg'.
        /// </summary>
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(String mimeType) {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for(int j = 0; j < encoders.Length; ++j) {
                if(encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Random folder under the temp path where InitCartoonizer unpacks the tools. It is null
        /// until that method runs, and it is passed to CartoonizeImage as the tool location.
        /// </summary>
        public static string MainExecutablesPath {
            get; set;
        }

        /// <summary>
        /// Temp path root, set by ShowOpenDialog and Button_Click_3 builds on it. GetTempPath ends
        /// in a backslash, so appending 'IgeCP\tempfiles' names a folder directly under it, where
        /// conversion copies and resized pictures are kept.
        /// </summary>
        public static string MainExecutablesPath1 {
            get; set;
        }

        /// <summary>
        /// ApplyEffect's poll calls this every 50 ms, and the work is queued onto the UI thread.
        /// Progress is estimated from the number of files sitting in CartoonizeHelper.path.
        /// </summary>
        private void UpdatePercentage() {
            progressbartext.Dispatcher.BeginInvoke(new Action(() => {
                int count = 0;
                if(Directory.Exists(CartoonizeHelper.path)) {
                    count = Directory.GetFiles(CartoonizeHelper.path).Count();
                }

                // Example: 3 files give 300 / 7 = 42 with integer division. Seven or more files
                // give 100 or above, and then neither branch below changes the text.
                int files = 7; //exactly 7, including the n/0 log file! 
                int percent = (count * 100) / files;

                // With no files yet, only the wait text is set, and the block's visibility is left
                // as it is.
                if(percent == 0) {
                    progressbartext.Text = "\r\n Please wait...\r\n";
                }
                if((percent > 0) && (percent < 100)) {
                    progressbartext.Visibility = System.Windows.Visibility.Visible;
                    progressbartext.Text = "\r\n Conversion in progress...\r\n Please wait..." + percent.ToString() + "%\r\n";
                }
            }));
        }

        /// <summary>
        /// Set to false at the start of each conversion and to true after it ends, either on
        /// failure or after the success callback. The 50 ms poll loop in ApplyEffect runs until it
        /// turns true.
        /// </summary>
        protected bool Completed {
            get; set;
        }

        /// <summary>
        /// Starts one conversion and returns at once. The optional action runs on the UI thread
        /// once the result is on the canvas and the status messages are set. Calls are not queued:
        /// a second call while one is running resets Completed and starts its own pair of tasks.
        /// </summary>
        public void ApplyEffect(int effectId, System.Action a) {
            // Shows the parent's bar before any work begins and hides both text blocks. Callers
            // that want text shown must set it after this method returns.
            SetProgressBarVisibility(System.Windows.Visibility.Visible, null, true);

            Completed = false;
            // Builds a new name for each call from a random file name plus the day, month and
            // 12-hour time. The tools work on this copy, so the file lastApply names is not
            // touched.
            string tempS = MainExecutablesPath1 + "IgeCP\\tempfiles\\" + Path.GetRandomFileName() + DateTime.Now.ToString("ddMM_hhmmss") + ".jpg";

            // The copy is skipped only if a file of that name already exists. When lastApply is
            // still empty, File.Copy throws here on the calling thread, before any task starts.
            if(File.Exists(tempS)) {
            } else {
                File.Copy(lastApply, tempS);
            }
            // Progress poll on a pool thread: UpdatePercentage queues a UI update every 50 ms
            // until Completed turns true.
            Task.Factory.StartNew(() => {
                int v = 0;
                while(!Completed) {
                    UpdatePercentage();
                    System.Threading.Thread.Sleep(50);
                }
            });
            Task.Factory.StartNew(() => {
                try {
                    // Unpacks the tools on first use. The method is synchronized, so concurrent
                    // conversions wait for a single unpack.
                    InitCartoonizer();
                    // Runs on the pool thread. Once it returns, the canvas is set to show the file
                    // at tempS, so whatever the tools leave in that file becomes the result.
                    CartoonizeHelper.CartoonizeImage(MainExecutablesPath, tempS, effectId, GetImageMagickExecutablePath());
                } catch(Exception ex) {
                    // A failed conversion ends the progress poll and shows its error in place of a
                    // result.
                    Completed = true;
                    Dispatcher.BeginInvoke(new Action(() => SetProgressBarVisibility(System.Windows.Visibility.Hidden, null, false)));
                    // The message box is shown from the pool thread, not through the dispatcher.
                    // The method then returns without running the action.
                    MessageBox.Show(ex.Message);
                    return;
                }

                // The canvas update and UpdateIcons are queued first, and the status update and
                // the action are queued after them, so they run in that order on the UI thread.
                Dispatcher.BeginInvoke(new Action(() => {
                    drawingCanvas.DeleteAll();
                    drawingCanvas.SetBackground(tempS);
                    // Reloads every toolbox preview from CartoonizeHelper.path after each
                    // conversion, including effect 0, which runs when a picture is opened.
                    UpdateIcons(lastOpened);
                }));

                Dispatcher.BeginInvoke(new Action(() => {
                    if(Secure.Instance.IsRegistered == ApplicationStat.Registered) {
                        // Registered: the bar is hidden with the success text, Apply and Undo are
                        // offered, and then the parent shows its bar with 'Done'.
                        SetProgressBarVisibility(System.Windows.Visibility.Hidden, "Converted Successfully", true);

                        progressbartext.Visibility = System.Windows.Visibility.Hidden;
                        progressbartext.Visibility = System.Windows.Visibility.Hidden;
                        progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
                        progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;

                        ApplyEffectButton.Visibility = System.Windows.Visibility.Visible;
                        Button_Undo.Visibility = System.Windows.Visibility.Visible;

                        // The as-cast gives null when the window is not a MainWindow, and the call
                        // on the next line would then throw.
                        MainWindow parent = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;
                        parent.SetProgressBarVisibility(System.Windows.Visibility.Visible, "Done", false);
                    } else {
                        // Trial: the bar is collapsed with the watermark notice and showRegWindow
                        // set, and Apply and Undo are offered as in the registered branch.
                        SetProgressBarVisibility(System.Windows.Visibility.Collapsed, "Converted successfully!\r\n \r\nYou are using a Trial version, please note that this Trial version adds \r\nwatermerk to the cartoonized photo.", true);
                        ApplyEffectButton.Visibility = System.Windows.Visibility.Visible;
                        Button_Undo.Visibility = System.Windows.Visibility.Visible;
                        progressbartext.Visibility = System.Windows.Visibility.Hidden;
                        progressbartext.Visibility = System.Windows.Visibility.Hidden;
                        progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
                        progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
                    }
                    // The action runs before Completed is set, so the poll keeps running until the
                    // action returns.
                    if(a != null) {
                        a();
                    }
                    // Completed is set on the UI thread, and the poll loop on its pool thread
                    // stops within about one 50 ms sleep.
                    Completed = true;
                }));
            });
        }

        /// <summary>
        /// Every call goes through the parent MainWindow and then hides both text blocks, so a
        /// caller that wants progress text shown must set it after this call. The control must sit
        /// inside a MainWindow, or parent is null and the call throws.
        /// </summary>
        private void SetProgressBarVisibility(Visibility visibility, string message, bool showRegWindow) {
            MainWindow parent = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;
            parent.SetProgressBarVisibility(visibility, message, showRegWindow);
            progressbartext.Visibility = System.Windows.Visibility.Hidden;
            progressbartext.Visibility = System.Windows.Visibility.Hidden;
            progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
            progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Only asks the parent window when the state is not Registered. A registered copy does
        /// nothing here.
        /// </summary>
        public void CheckForRegistration() {
            if(Secure.Instance.IsRegistered != ApplicationStat.Registered) {
                MainWindow parent = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;
                parent.CheckForRegistration();
            }
        }

        /// <summary>
        /// Runs once per process; the static flag makes later calls return at once. Each packed
        /// file is copied into a new random folder under the temp path, under the name the tools
        /// load it by. Overwrite is on, so a rerun replaces files that are already there. Calls from
        /// several threads run one at a time, so only the first unpacks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static void InitCartoonizer() {
            if(!IS_INITIALIZED) {
                // Tool files come from two folders beside the assembly: C32 here, and IM on the
                // next line.
                string mainPath = GetGmicExecutablePath();
                string imPath = GetImageMagickExecutablePath();

                // A random file name without its extension becomes a new folder name, so each
                // unpack goes into a folder of its own.
                MainExecutablesPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
                Directory.CreateDirectory(MainExecutablesPath);
                // Files from C32 are copied under new names and extensions into the new folder.
                // The copies run one after another, so a missing source throws
                // FileNotFoundException and ends the unpack before IS_INITIALIZED is set.
                File.Copy(mainPath + @"\ca.deb", MainExecutablesPath + @"\ca.exe", true);
                File.Copy(mainPath + @"\convert1.deb", MainExecutablesPath + @"\jpeg62.dll", true);
                File.Copy(mainPath + @"\convert2.deb", MainExecutablesPath + @"\libfftw3-3.dll", true);
                File.Copy(mainPath + @"\convert3.deb", MainExecutablesPath + @"\libgcc_s_dw2-1.dll", true);
                File.Copy(mainPath + @"\convert4.deb", MainExecutablesPath + @"\libpng3.dll", true);
                File.Copy(mainPath + @"\convert5.deb", MainExecutablesPath + @"\libpthread-2.dll", true);
                File.Copy(mainPath + @"\convert6.deb", MainExecutablesPath + @"\libstdc++-6.dll", true);
                File.Copy(mainPath + @"\convert7.deb", MainExecutablesPath + @"\zlib1.dll", true);
                File.Copy(mainPath + @"\convert8.deb", MainExecutablesPath + @"\libgcc_s_sjlj-1.dll", true);
                File.Copy(mainPath + @"\convert9.deb", MainExecutablesPath + @"\libjpeg-8.dll", true);
                File.Copy(mainPath + @"\convert10.deb", MainExecutablesPath + @"\libpng15-15.dll", true);
                File.Copy(mainPath + @"\convert11.deb", MainExecutablesPath + @"\libtiff-3.dll", true);

                //convert and auto
                File.Copy(imPath + @"\auto", MainExecutablesPath + @"\auto.exe", true);
                // Files from the IM folder follow the same pattern: one copy each, with a fixed
                // target name and overwrite on.
                File.Copy(imPath + @"\auto1", MainExecutablesPath + @"\CORE_RL_hdf_.dll", true);
                File.Copy(imPath + @"\auto2", MainExecutablesPath + @"\CORE_RL_lcms_.dll", true);
                File.Copy(imPath + @"\auto3", MainExecutablesPath + @"\CORE_RL_magick_.dll", true);
                File.Copy(imPath + @"\auto4", MainExecutablesPath + @"\CORE_RL_ttf_.dll", true);
                File.Copy(imPath + @"\auto5", MainExecutablesPath + @"\CORE_RL_xlib_.dll", true);
                File.Copy(imPath + @"\auto6", MainExecutablesPath + @"\delegates.mgk", true);
                File.Copy(imPath + @"\auto7", MainExecutablesPath + @"\fonts.mgk", true);
                File.Copy(imPath + @"\auto8", MainExecutablesPath + @"\IM_MOD_RL_8bim_.dll", true);
                File.Copy(imPath + @"\auto9", MainExecutablesPath + @"\IM_MOD_RL_art_.dll", true);
                File.Copy(imPath + @"\auto10", MainExecutablesPath + @"\IM_MOD_RL_avi_.dll", true);
                File.Copy(imPath + @"\auto11", MainExecutablesPath + @"\IM_MOD_RL_avs_.dll", true);
                File.Copy(imPath + @"\auto12", MainExecutablesPath + @"\IM_MOD_RL_bmp_.dll", true);
                File.Copy(imPath + @"\auto13", MainExecutablesPath + @"\IM_MOD_RL_cmyk_.dll", true);
                File.Copy(imPath + @"\auto14", MainExecutablesPath + @"\IM_MOD_RL_cut_.dll", true);
                File.Copy(imPath + @"\auto15", MainExecutablesPath + @"\IM_MOD_RL_dcm_.dll", true);
                File.Copy(imPath + @"\auto16", MainExecutablesPath + @"\IM_MOD_RL_dps_.dll", true);
                File.Copy(imPath + @"\auto17", MainExecutablesPath + @"\IM_MOD_RL_dpx_.dll", true);
                File.Copy(imPath + @"\auto18", MainExecutablesPath + @"\IM_MOD_RL_ept_.dll", true);
                File.Copy(imPath + @"\auto19", MainExecutablesPath + @"\IM_MOD_RL_fax_.dll", true);
                File.Copy(imPath + @"\auto20", MainExecutablesPath + @"\IM_MOD_RL_fits_.dll", true);
                File.Copy(imPath + @"\auto21", MainExecutablesPath + @"\IM_MOD_RL_fpx_.dll", true);
                File.Copy(imPath + @"\auto22", MainExecutablesPath + @"\IM_MOD_RL_gif_.dll", true);
                File.Copy(imPath + @"\auto23", MainExecutablesPath + @"\IM_MOD_RL_gradient_.dll", true);
                File.Copy(imPath + @"\auto24", MainExecutablesPath + @"\IM_MOD_RL_gray_.dll", true);
                File.Copy(imPath + @"\auto25", MainExecutablesPath + @"\IM_MOD_RL_hdf_.dll", true);
                File.Copy(imPath + @"\auto26", MainExecutablesPath + @"\IM_MOD_RL_histogram_.dll", true);
                File.Copy(imPath + @"\auto27", MainExecutablesPath + @"\IM_MOD_RL_html_.dll", true);
                File.Copy(imPath + @"\auto28", MainExecutablesPath + @"\IM_MOD_RL_icm_.dll", true);
                File.Copy(imPath + @"\auto29", MainExecutablesPath + @"\IM_MOD_RL_icon_.dll", true);
                File.Copy(imPath + @"\auto30", MainExecutablesPath + @"\IM_MOD_RL_iptc_.dll", true);
                File.Copy(imPath + @"\auto31", MainExecutablesPath + @"\IM_MOD_RL_jbig_.dll", true);
                File.Copy(imPath + @"\auto32", MainExecutablesPath + @"\IM_MOD_RL_jpeg_.dll", true);
                File.Copy(imPath + @"\auto33", MainExecutablesPath + @"\IM_MOD_RL_label_.dll", true);
                File.Copy(imPath + @"\auto34", MainExecutablesPath + @"\IM_MOD_RL_logo_.dll", true);
                File.Copy(imPath + @"\auto35", MainExecutablesPath + @"\IM_MOD_RL_map_.dll", true);
                File.Copy(imPath + @"\auto36", MainExecutablesPath + @"\IM_MOD_RL_matte_.dll", true);
                File.Copy(imPath + @"\auto37", MainExecutablesPath + @"\IM_MOD_RL_miff_.dll", true);
                File.Copy(imPath + @"\auto38", MainExecutablesPath + @"\IM_MOD_RL_mono_.dll", true);
                File.Copy(imPath + @"\auto39", MainExecutablesPath + @"\IM_MOD_RL_mpc_.dll", true);
                File.Copy(imPath + @"\auto40", MainExecutablesPath + @"\IM_MOD_RL_mtv_.dll", true);
                File.Copy(imPath + @"\auto41", MainExecutablesPath + @"\IM_MOD_RL_mvg_.dll", true);
                File.Copy(imPath + @"\auto42", MainExecutablesPath + @"\IM_MOD_RL_null_.dll", true);
                File.Copy(imPath + @"\auto43", MainExecutablesPath + @"\IM_MOD_RL_pcd_.dll", true);
                File.Copy(imPath + @"\auto44", MainExecutablesPath + @"\IM_MOD_RL_pcl_.dll", true);
                File.Copy(imPath + @"\auto45", MainExecutablesPath + @"\IM_MOD_RL_pcx_.dll", true);
                File.Copy(imPath + @"\auto46", MainExecutablesPath + @"\IM_MOD_RL_pdb_.dll", true);
                File.Copy(imPath + @"\auto47", MainExecutablesPath + @"\IM_MOD_RL_pdf_.dll", true);
                File.Copy(imPath + @"\auto48", MainExecutablesPath + @"\IM_MOD_RL_pict_.dll", true);
                File.Copy(imPath + @"\auto49", MainExecutablesPath + @"\IM_MOD_RL_pix_.dll", true);
                File.Copy(imPath + @"\auto50", MainExecutablesPath + @"\IM_MOD_RL_plasma_.dll", true);
                File.Copy(imPath + @"\auto51", MainExecutablesPath + @"\IM_MOD_RL_png_.dll", true);
                File.Copy(imPath + @"\auto52", MainExecutablesPath + @"\IM_MOD_RL_pnm_.dll", true);
                File.Copy(imPath + @"\auto53", MainExecutablesPath + @"\IM_MOD_RL_preview_.dll", true);
                File.Copy(imPath + @"\auto54", MainExecutablesPath + @"\IM_MOD_RL_ps2_.dll", true);
                File.Copy(imPath + @"\auto55", MainExecutablesPath + @"\IM_MOD_RL_ps3_.dll", true);
                File.Copy(imPath + @"\auto56", MainExecutablesPath + @"\IM_MOD_RL_psd_.dll", true);
                File.Copy(imPath + @"\auto57", MainExecutablesPath + @"\IM_MOD_RL_ps_.dll", true);
                File.Copy(imPath + @"\auto58", MainExecutablesPath + @"\IM_MOD_RL_pwp_.dll", true);
                File.Copy(imPath + @"\auto59", MainExecutablesPath + @"\IM_MOD_RL_rgb_.dll", true);
                File.Copy(imPath + @"\auto60", MainExecutablesPath + @"\IM_MOD_RL_rla_.dll", true);
                File.Copy(imPath + @"\auto61", MainExecutablesPath + @"\IM_MOD_RL_rle_.dll", true);
                File.Copy(imPath + @"\auto62", MainExecutablesPath + @"\IM_MOD_RL_sct_.dll", true);
                File.Copy(imPath + @"\auto63", MainExecutablesPath + @"\IM_MOD_RL_sfw_.dll", true);
                File.Copy(imPath + @"\auto64", MainExecutablesPath + @"\IM_MOD_RL_sgi_.dll", true);
                File.Copy(imPath + @"\auto65", MainExecutablesPath + @"\IM_MOD_RL_stegano_.dll", true);
                File.Copy(imPath + @"\auto66", MainExecutablesPath + @"\IM_MOD_RL_sun_.dll", true);
                File.Copy(imPath + @"\auto67", MainExecutablesPath + @"\IM_MOD_RL_svg_.dll", true);
                File.Copy(imPath + @"\auto68", MainExecutablesPath + @"\IM_MOD_RL_tga_.dll", true);
                File.Copy(imPath + @"\auto69", MainExecutablesPath + @"\IM_MOD_RL_tiff_.dll", true);
                File.Copy(imPath + @"\auto70", MainExecutablesPath + @"\IM_MOD_RL_tile_.dll", true);
                File.Copy(imPath + @"\auto71", MainExecutablesPath + @"\IM_MOD_RL_tim_.dll", true);
                File.Copy(imPath + @"\auto72", MainExecutablesPath + @"\IM_MOD_RL_ttf_.dll", true);
                File.Copy(imPath + @"\auto73", MainExecutablesPath + @"\IM_MOD_RL_txt_.dll", true);
                File.Copy(imPath + @"\auto74", MainExecutablesPath + @"\IM_MOD_RL_uil_.dll", true);
                File.Copy(imPath + @"\auto75", MainExecutablesPath + @"\IM_MOD_RL_url_.dll", true);
                File.Copy(imPath + @"\auto76", MainExecutablesPath + @"\IM_MOD_RL_uyvy_.dll", true);
                File.Copy(imPath + @"\auto77", MainExecutablesPath + @"\IM_MOD_RL_vicar_.dll", true);
                File.Copy(imPath + @"\auto78", MainExecutablesPath + @"\IM_MOD_RL_vid_.dll", true);
                File.Copy(imPath + @"\auto79", MainExecutablesPath + @"\IM_MOD_RL_viff_.dll", true);
                File.Copy(imPath + @"\auto80", MainExecutablesPath + @"\IM_MOD_RL_wbmp_.dll", true);
                File.Copy(imPath + @"\auto81", MainExecutablesPath + @"\IM_MOD_RL_wmf_.dll", true);
                File.Copy(imPath + @"\auto82", MainExecutablesPath + @"\IM_MOD_RL_wpg_.dll", true);
                File.Copy(imPath + @"\auto83", MainExecutablesPath + @"\IM_MOD_RL_xbm_.dll", true);
                File.Copy(imPath + @"\auto84", MainExecutablesPath + @"\IM_MOD_RL_xc_.dll", true);
                File.Copy(imPath + @"\auto85", MainExecutablesPath + @"\IM_MOD_RL_xpm_.dll", true);
                File.Copy(imPath + @"\auto86", MainExecutablesPath + @"\IM_MOD_RL_xwd_.dll", true);
                File.Copy(imPath + @"\auto87", MainExecutablesPath + @"\IM_MOD_RL_x_.dll", true);
                File.Copy(imPath + @"\auto88", MainExecutablesPath + @"\IM_MOD_RL_yuv_.dll", true);
                File.Copy(imPath + @"\auto89", MainExecutablesPath + @"\LIBR_RL_BZLIB_.dll", true);
                File.Copy(imPath + @"\auto90", MainExecutablesPath + @"\LIBR_RL_FPXjpeg_.dll", true);
                File.Copy(imPath + @"\auto91", MainExecutablesPath + @"\LIBR_RL_FPX_.dll", true);
                File.Copy(imPath + @"\auto92", MainExecutablesPath + @"\LIBR_RL_JBIG_.dll", true);
                File.Copy(imPath + @"\auto93", MainExecutablesPath + @"\LIBR_RL_JPEG_.dll", true);
                File.Copy(imPath + @"\auto94", MainExecutablesPath + @"\LIBR_RL_PNG_.dll", true);
                File.Copy(imPath + @"\auto95", MainExecutablesPath + @"\LIBR_RL_TIFF_.dll", true);
                File.Copy(imPath + @"\auto96", MainExecutablesPath + @"\LIBR_RL_ZLIB_.dll", true);
                File.Copy(imPath + @"\auto97", MainExecutablesPath + @"\magic.mgk", true);
                File.Copy(imPath + @"\auto98", MainExecutablesPath + @"\modules.mgk", true);
                File.Copy(imPath + @"\auto99", MainExecutablesPath + @"\COPYING.LIB", true);
                File.Copy(imPath + @"\auto100", MainExecutablesPath + @"\msvcp70.dll", true);
                File.Copy(imPath + @"\auto101", MainExecutablesPath + @"\msvcr70.dll", true);
                File.Copy(imPath + @"\auto102", MainExecutablesPath + @"\pstoedit.dll", true);
                File.Copy(imPath + @"\auto103", MainExecutablesPath + @"\stddrivers.dll", true);
                // The four executables named here also land in the random folder. ct.exe is the
                // name CONVERT_EXE_NAME holds.
                File.Copy(imPath + @"\ct", MainExecutablesPath + @"\ct.exe", true);
                File.Copy(imPath + @"\ct1", MainExecutablesPath + @"\ct1.exe", true);
                File.Copy(imPath + @"\cpst", MainExecutablesPath + @"\cpst.exe", true);
                File.Copy(imPath + @"\ptce", MainExecutablesPath + @"\ptce.exe", true);
                File.Copy(imPath + @"\cartoonize1", MainExecutablesPath + @"\potrace.1", true);
                File.Copy(imPath + @"\cartoonize12589.tis", MainExecutablesPath + @"\colors.xml", true);
                File.Copy(imPath + @"\cartoonize13589.tis", MainExecutablesPath + @"\configure.xml", true);
                File.Copy(imPath + @"\cartoonize14589.tis", MainExecutablesPath + @"\delegates.xml", true);
                File.Copy(imPath + @"\cartoonize15589.tis", MainExecutablesPath + @"\english.xml", true);
                File.Copy(imPath + @"\cartoonize16589.tis", MainExecutablesPath + @"\locale.xml", true);
                File.Copy(imPath + @"\cartoonize17589.tis", MainExecutablesPath + @"\log.xml", true);
                File.Copy(imPath + @"\cartoonize18589.tis", MainExecutablesPath + @"\magic.xml", true);
                File.Copy(imPath + @"\cartoonize19589.tis", MainExecutablesPath + @"\mime.xml", true);
                File.Copy(imPath + @"\cartoonize20589.tis", MainExecutablesPath + @"\thresholds.xml", true);
                File.Copy(imPath + @"\cartoonize21589.tis", MainExecutablesPath + @"\type.xml", true);
                File.Copy(imPath + @"\cartoonize22589.tis", MainExecutablesPath + @"\type-ghostscript.xml", true);
                File.Copy(imPath + @"\cartoonize23589.tis", MainExecutablesPath + @"\sRGB.icm", true);
                // The '\..' part climbs out of the random folder, so the textures land in its
                // parent, the temp path itself. Example: with MainExecutablesPath '%TEMP%\abc123',
                // texture_1.gif ends up as '%TEMP%\texture_1.gif', overwritten by each unpack.
                File.Copy(imPath + @"\t_1", MainExecutablesPath + @"\../texture_1.gif", true);
                File.Copy(imPath + @"\t_2", MainExecutablesPath + @"\../texture_2.gif", true);
                File.Copy(imPath + @"\t_3", MainExecutablesPath + @"\../texture_3.gif", true);
                File.Copy(imPath + @"\t_4", MainExecutablesPath + @"\../texture_4.gif", true);
                File.Copy(imPath + @"\t_5", MainExecutablesPath + @"\../texture_5.gif", true);
                File.Copy(imPath + @"\t_6", MainExecutablesPath + @"\../texture_6.gif", true);
                File.Copy(imPath + @"\t_7", MainExecutablesPath + @"\../texture_7.gif", true);
                File.Copy(imPath + @"\17", MainExecutablesPath + @"\../17.png", true);
                // The edge folder is created in that same parent before its 43 pictures, 0.jpg to
                // 42.jpg, are copied into it.
                Directory.CreateDirectory(MainExecutablesPath + @"\..//edge");
                File.Copy(imPath + @"\edge/0.jpg", MainExecutablesPath + @"\../edge/0.jpg", true);
                File.Copy(imPath + @"\edge/1.jpg", MainExecutablesPath + @"\../edge/1.jpg", true);
                File.Copy(imPath + @"\edge/2.jpg", MainExecutablesPath + @"\../edge/2.jpg", true);
                File.Copy(imPath + @"\edge/3.jpg", MainExecutablesPath + @"\../edge/3.jpg", true);
                File.Copy(imPath + @"\edge/4.jpg", MainExecutablesPath + @"\../edge/4.jpg", true);
                File.Copy(imPath + @"\edge/5.jpg", MainExecutablesPath + @"\../edge/5.jpg", true);
                File.Copy(imPath + @"\edge/6.jpg", MainExecutablesPath + @"\../edge/6.jpg", true);
                File.Copy(imPath + @"\edge/7.jpg", MainExecutablesPath + @"\../edge/7.jpg", true);
                File.Copy(imPath + @"\edge/8.jpg", MainExecutablesPath + @"\../edge/8.jpg", true);
                File.Copy(imPath + @"\edge/9.jpg", MainExecutablesPath + @"\../edge/9.jpg", true);
                File.Copy(imPath + @"\edge/10.jpg", MainExecutablesPath + @"\../edge/10.jpg", true);
                File.Copy(imPath + @"\edge/11.jpg", MainExecutablesPath + @"\../edge/11.jpg", true);
                File.Copy(imPath + @"\edge/12.jpg", MainExecutablesPath + @"\../edge/12.jpg", true);
                File.Copy(imPath + @"\edge/13.jpg", MainExecutablesPath + @"\../edge/13.jpg", true);
                File.Copy(imPath + @"\edge/14.jpg", MainExecutablesPath + @"\../edge/14.jpg", true);
                File.Copy(imPath + @"\edge/15.jpg", MainExecutablesPath + @"\../edge/15.jpg", true);
                File.Copy(imPath + @"\edge/16.jpg", MainExecutablesPath + @"\../edge/16.jpg", true);
                File.Copy(imPath + @"\edge/17.jpg", MainExecutablesPath + @"\../edge/17.jpg", true);
                File.Copy(imPath + @"\edge/18.jpg", MainExecutablesPath + @"\../edge/18.jpg", true);
                File.Copy(imPath + @"\edge/19.jpg", MainExecutablesPath + @"\../edge/19.jpg", true);
                File.Copy(imPath + @"\edge/20.jpg", MainExecutablesPath + @"\../edge/20.jpg", true);
                File.Copy(imPath + @"\edge/21.jpg", MainExecutablesPath + @"\../edge/21.jpg", true);
                File.Copy(imPath + @"\edge/22.jpg", MainExecutablesPath + @"\../edge/22.jpg", true);
                File.Copy(imPath + @"\edge/23.jpg", MainExecutablesPath + @"\../edge/23.jpg", true);
                File.Copy(imPath + @"\edge/24.jpg", MainExecutablesPath + @"\../edge/24.jpg", true);
                File.Copy(imPath + @"\edge/25.jpg", MainExecutablesPath + @"\../edge/25.jpg", true);
                File.Copy(imPath + @"\edge/26.jpg", MainExecutablesPath + @"\../edge/26.jpg", true);
                File.Copy(imPath + @"\edge/27.jpg", MainExecutablesPath + @"\../edge/27.jpg", true);
                File.Copy(imPath + @"\edge/28.jpg", MainExecutablesPath + @"\../edge/28.jpg", true);
                File.Copy(imPath + @"\edge/29.jpg", MainExecutablesPath + @"\../edge/29.jpg", true);
                File.Copy(imPath + @"\edge/30.jpg", MainExecutablesPath + @"\../edge/30.jpg", true);
                File.Copy(imPath + @"\edge/31.jpg", MainExecutablesPath + @"\../edge/31.jpg", true);
                File.Copy(imPath + @"\edge/32.jpg", MainExecutablesPath + @"\../edge/32.jpg", true);
                File.Copy(imPath + @"\edge/33.jpg", MainExecutablesPath + @"\../edge/33.jpg", true);
                File.Copy(imPath + @"\edge/34.jpg", MainExecutablesPath + @"\../edge/34.jpg", true);
                File.Copy(imPath + @"\edge/35.jpg", MainExecutablesPath + @"\../edge/35.jpg", true);
                File.Copy(imPath + @"\edge/36.jpg", MainExecutablesPath + @"\../edge/36.jpg", true);
                File.Copy(imPath + @"\edge/37.jpg", MainExecutablesPath + @"\../edge/37.jpg", true);
                File.Copy(imPath + @"\edge/38.jpg", MainExecutablesPath + @"\../edge/38.jpg", true);
                File.Copy(imPath + @"\edge/39.jpg", MainExecutablesPath + @"\../edge/39.jpg", true);
                File.Copy(imPath + @"\edge/40.jpg", MainExecutablesPath + @"\../edge/40.jpg", true);
                File.Copy(imPath + @"\edge/41.jpg", MainExecutablesPath + @"\../edge/41.jpg", true);
                File.Copy(imPath + @"\edge/42.jpg", MainExecutablesPath + @"\../edge/42.jpg", true);

                // Set only after the last copy has succeeded. An exception before this point
                // leaves the flag false, and the next call starts over in a new random folder.
                IS_INITIALIZED = true;
            }
        }

        /// <summary>
        /// Gets the gmic executable path.
        /// </summary>
        /// <returns></returns>
        private static string GetGmicExecutablePath() {
            // The folder holding the running assembly, taken from its Location. The tools are read
            // from the C32 subfolder there.
            string mainPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(MainControl)).Location);
            return Path.Combine(mainPath, "C32");
        }

        private static string GetImageMagickExecutablePath() {
            // Same base folder as GetGmicExecutablePath but with the IM subfolder. ApplyEffect
            // also passes this path to CartoonizeImage.
            string mainPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(MainControl)).Location);
            return Path.Combine(mainPath, "IM");
        }

        private void Button_Click_1(object sender, RoutedEventArgs e) {
            // Calls InitializeComponent and InitCartoonizer on the UI thread before the About
            // window opens. The first InitCartoonizer call in the process does the whole unpack
            // while the UI waits.
            InitializeComponent();
            InitCartoonizer();
            // Canvas clearing and memory trimming are queued, so they run when the dispatcher next
            // processes work, after ShowAbout has been called.
            Dispatcher.BeginInvoke(new Action(() => {
                drawingCanvas.DeleteAll();
                MemoryManage.minimizeMemory();
            }));
            ShowAbout();
        }

        private void ShowAbout() {
            MainWindow parent = VisualTreeHelperExtensions.FindAncestor<Window>(this) as MainWindow;
            // Shares the parent lookup rule: outside a MainWindow, parent is null and this throws.
            parent.ShowAbout();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e) {
            // Hands the URL from the settings to the shell, which opens it with the default
            // handler for that address.
            Process.Start(Settings.Default.HelpUrl);
        }

        private void btnPainter_Click(object sender, RoutedEventArgs e) {
            Process.Start(Settings.Default.PainterUrl);
        }

        /// <summary>
        /// Same body as Slider_ValueChanged, wired to another slider's event.
        /// </summary>
        private void Slider_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e) {
            int saturation = (int)slider1.Value;
            int lightness = (int)slider2.Value;
            int hue = (int)slider3.Value;
            int brightness = (int)sliderB.Value / 2;
            int contrast = (int)sliderC.Value;
            drawingCanvas.AdjustBrightness(brightness, contrast, saturation, lightness, hue);
        }
        /// <summary>
        /// Same body again, for the contrast slider, so every slider sends all five values.
        /// </summary>
        private void sliderC_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            int saturation = (int)slider1.Value;
            int lightness = (int)slider2.Value;
            int hue = (int)slider3.Value;
            int brightness = (int)sliderB.Value / 2;
            int contrast = (int)sliderC.Value;
            drawingCanvas.AdjustBrightness(brightness, contrast, saturation, lightness, hue);
        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e) {
            // Multiplies by 1.25, and Slider coerces the value into its Minimum to Maximum range.
            // Example: 200 becomes 250, and btnZoomOut_Click divides 250 by 1.25 back to 200, so
            // the two buttons undo each other until a range limit clips the value.
            sliderZoom.Value = sliderZoom.Value * 1.25;
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e) {
            sliderZoom.Value = sliderZoom.Value / 1.25;
        }

        /// <summary>
        /// Shows open image file dialog.
        /// </summary>
        internal void ShowOpenDialog() {
            // Microsoft.Win32 dialog. With the 1-based FilterIndex of 5, 'All picture files' is
            // preselected.
            var dlg = new OpenFileDialog();

            StringBuilder sb = new StringBuilder();
            sb.Append("JPEG Files (*.jpeg)|*.jpeg|");
            sb.Append("PNG Files (*.png)|*.png|");
            sb.Append("JPG Files (*.jpg)|*.jpg|");
            sb.Append("GIF Files (*.gif)|*.gif|");
            sb.Append("All picture files|*.jpeg;*.png;*.jpg;*.gif|");
            sb.Append("All files (*.*)|*.*");
            dlg.Filter = sb.ToString();

            dlg.FilterIndex = 5;

            if(dlg.ShowDialog() == true) {
                // Runs before the new picture loads. Button_Click_3 makes the same call before its
                // conversion.
                CartoonizeHelper.DeleteEffectImages();
                progressbartext_Update.Visibility = System.Windows.Visibility.Visible;
                progressbartext_Update.Visibility = System.Windows.Visibility.Visible;
                progressbartext_Update.Text = "\r\nWe update the effects...Please wait...\r\n Internet need to be ON for that.\r\n";
                ApplyEffectButton1.Visibility = Visibility.Visible;
                Menu.Visibility = Visibility.Visible;
                effectsPanelPin.Visibility = Visibility.Visible;

                string fileName = dlg.FileName;
                SetProgressBarVisibility(System.Windows.Visibility.Visible, null, true);
                // Loading and downsizing run on a pool thread, and only the canvas work is sent
                // back through the dispatcher.
                Task.Factory.StartNew(() => {
                    int w = 0, h = 0;

                    // Path.Combine with one argument returns it unchanged, so this is GetTempPath
                    // with its trailing backslash, which the string concatenations below rely on.
                    string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath());
                    MainExecutablesPath1 = tempPath;
                    if(!System.IO.Directory.Exists(MainExecutablesPath1 + "IgeCP\\tempfiles")) {
                        System.IO.Directory.CreateDirectory(MainExecutablesPath1 + "IgeCP\\tempfiles");
                    }
                    string fileN = MainExecutablesPath1 + "IgeCP\\tempfiles\\" + System.IO.Path.GetRandomFileName() + System.DateTime.Now.ToString("ddMM_hhmmss") + ".jpg";
                    string fileN1 = MainExecutablesPath1 + "IgeCP\\tempfiles\\" + System.IO.Path.GetRandomFileName() + System.DateTime.Now.ToString("ddMM_hhmmss") + "thumb.jpg";
                    // OpenImage reads through a MemoryStream copy, so the user's file is not held
                    // open. The using disposes the image once its size has been read or the scaled
                    // copy has been saved.
                    using(var img = OpenImage(fileName)) {
                        w = img.Width;
                        h = img.Height;
                        // Pictures wider than 1800 pixels are scaled to 1800 wide with the same
                        // aspect ratio. Example: 3600×2400 gives a ratio of 0.5 and a height of
                        // 1200. Narrower pictures keep their own path.
                        if(w > 1800) {
                            System.Drawing.Bitmap bm = null;
                            var ratio = 1800.0 / w;
                            float tempH = (float)h * (float)ratio;
                            h = (int)tempH;
                            if(System.IO.File.Exists(fileN)) {
                                System.IO.File.Delete(fileN);
                            }
                            // If the scaled Bitmap cannot be built, bm stays null and the original
                            // path is used unscaled.
                            try {
                                bm = new System.Drawing.Bitmap(img, new System.Drawing.Size(1800, h));
                            } catch(Exception) {
                            }
                            if(bm != null) {
                                bm.Save(fileN, System.Drawing.Imaging.ImageFormat.Jpeg);
                                bm.Dispose();
                                // From here on, the downsized copy, not the user's file, is what
                                // lastOpened, Reset and every conversion use.
                                fileName = fileN;
                            }


                        }
                    }
                    MemoryManage.minimizeMemory();
                    // Both fields are written from the pool thread before the UI work is queued.
                    // Reset later returns lastApply to this same value.
                    lastOpened = fileName;

                    lastApply = fileName;

                    // Clears the canvas on the UI thread. The picture itself appears only when
                    // ApplyEffect(0) finishes and sets the converted copy as the background.
                    Dispatcher.BeginInvoke(new Action(() => {
                        drawingCanvas.DeleteAll();
                        // This BeginInvoke is nested, so ApplyEffect(0) waits until the rest of
                        // this callback, including the Collapsed progress call, has run. The bar
                        // that ApplyEffect shows is therefore not hidden again straight away.
                        Dispatcher.BeginInvoke(new Action(() => {
                            ApplyEffect(0, null);
                            // Set after ApplyEffect, because its SetProgressBarVisibility hides
                            // progressbartext_Update.
                            progressbartext_Update.Visibility = System.Windows.Visibility.Visible;
                            progressbartext_Update.Visibility = System.Windows.Visibility.Visible;
                            progressbartext_Update.Text = "\r\n We upload your image...Please wait..\r\n";
                        }));

                        MemoryManage.minimizeMemory();
                        SetProgressBarVisibility(System.Windows.Visibility.Collapsed, null, false);
                        MemoryManage.minimizeMemory();
                        drawingCanvas.UpdateLayout();
                    }));
                });

                // Both branches drop the dialog and the builder and force a collection. The pool
                // task keeps its own captured copy of fileName.
                dlg = null;
                sb.Clear();
                sb = null;
                GC.Collect();
            } else {
                dlg = null;
                sb.Clear();
                sb = null;
                GC.Collect();
            }
        }


        public static System.Drawing.Image ResizeImage(int maxWidth, int maxHeight, System.Drawing.Image Image) {
            int origWidth = Image.Width;
            int origHeight = Image.Height;
            // Fitted inside the maximum size, keeping the aspect ratio; a smaller image keeps its
            // size.
            double ratio = Math.Min(1.0, Math.Min((double)maxWidth / origWidth, (double)maxHeight / origHeight));

            // Example: maxWidth 800, maxHeight 600 and a 1600×900 image give ratios 0.5 and 0.667,
            // and the smaller one, 0.5, makes an 800×450 thumbnail. The int casts truncate
            // fractional sizes.
            return Image.GetThumbnailImage((int)(origWidth * ratio), (int)(origHeight * ratio), null, IntPtr.Zero);
        }

        /// <summary>
        /// Stretches to exactly the given size without keeping the aspect ratio. The caller owns
        /// the returned Bitmap and must dispose it.
        /// </summary>
        public System.Drawing.Image resizeImage(System.Drawing.Image imgToResize, System.Drawing.Size size) {
            int targetWidth = size.Width;
            int targetHeight = size.Height;


            // Bitmap(int, int) creates a 32-bit ARGB surface of the target size.
            System.Drawing.Bitmap b = new System.Drawing.Bitmap(targetWidth, targetHeight);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b);
            // High-quality bicubic sampling and compositing trade speed for smoother scaling.
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

            g.DrawImage(imgToResize, 0, 0, targetWidth, targetHeight);

            // The Graphics is disposed before returning, and the Bitmap stays alive for the
            // caller.
            g.Dispose();

            return b;
        }

        /// <summary>
        /// FileShare.ReadWrite lets the file be opened even while another process has it open for
        /// writing. GDI+ reads from the stream for the whole lifetime of the returned Image, so it
        /// reads a copy in memory and the file is closed here.
        /// </summary>
        public System.Drawing.Image OpenImage(string previewFile) {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            using(System.IO.FileStream fs = new System.IO.FileStream(previewFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                fs.CopyTo(ms);
            // The MemoryStream is not disposed here, because the returned Image keeps reading from
            // it. Disposing the Image is the caller's job. Both flags are false, so embedded
            // colour management is off and the image data is not fully validated while loading.
            return System.Drawing.Image.FromStream(ms, false, false);
        }

        /// <summary>
        /// Precondition: the StackPanel's Tag is a ToggleButton whose own Tag is a Thickness, or a
        /// cast or null reference throws. When the toggle is checked, the margin animates back to
        /// that Thickness over 400 ms, after a 600 ms delay and accelerating the whole way, and
        /// HoldEnd keeps the final margin. When it is unchecked, nothing happens.
        /// </summary>
        private void StackPanel_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            StackPanel sp = sender as StackPanel;
            ToggleButton btn = sp.Tag as ToggleButton;
            Thickness val = (Thickness)btn.Tag;
            var rightFadeAni = new ThicknessAnimation(val, new Duration(new TimeSpan(0, 0, 0, 0, 400)), FillBehavior.HoldEnd);
            if(btn.IsChecked == true) {
                rightFadeAni.BeginTime = new TimeSpan(0, 0, 0, 0, 600);
                rightFadeAni.AccelerationRatio = 1;
                sp.BeginAnimation(FrameworkElement.MarginProperty, rightFadeAni);
            }

        }
        /// <summary>
        /// Reset to original image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e) {
            // Only after a picture has been opened: the canvas returns to lastOpened, which may be
            // the downsized copy, and lastApply is set to it so the next effect starts from the
            // unedited picture.
            if((object)lastOpened != null) {
                drawingCanvas.DeleteAll();
                drawingCanvas.SetBackground(lastOpened);
                MemoryManage.minimizeMemory();
                lastApply = lastOpened;
            }
        }

        private void Button_undo(object sender, RoutedEventArgs e) {
            // Undo is one step. ApplyEffect never changes lastApply, so it still names the picture
            // the last effect started from, and showing it reverts that effect. The button stays
            // hidden until a conversion shows it again.
            if((object)lastOpened != null) {
                // Shows and then collapses the progress around a canvas reload that runs
                // synchronously on the UI thread.
                SetProgressBarVisibility(System.Windows.Visibility.Visible, null, true);
                drawingCanvas.DeleteAll();
                drawingCanvas.SetBackground(lastApply);

                MemoryManage.minimizeMemory();

                Button_Undo.Visibility = System.Windows.Visibility.Hidden;

                //Hide Progress bar
                SetProgressBarVisibility(System.Windows.Visibility.Collapsed, null, false);
            }

        }

        /// <summary>
        /// Five pool tasks run side by side, each reading preview JPEGs from CartoonizeHelper.path
        /// and placing them on toolbox buttons by position. If a file is missing, the Bitmap
        /// constructor throws and that task stops, while the other tasks carry on. Nothing here
        /// waits on the tasks, so such a failure shows only as pictures left unchanged.
        /// </summary>
        private void UpdateIcons(string lastOpened) {
            // The notice is queued on the UI thread, and the fifth task hides it when that task
            // completes.
            Dispatcher.BeginInvoke(new Action(() => {
                progressbartext_Update.Visibility = System.Windows.Visibility.Visible;
                progressbartext_Update.Visibility = System.Windows.Visibility.Visible;
                progressbartext_Update.Text = "\r\n Please wait...\r\n";
            }));
            Task.Factory.StartNew(() => {
                // The third argument is the button's position in toolboxEffects, not its tag.
                // Example: index 13 is the fourteenth button, whose file in UserControl_Loaded is
                // effet15, so tone.jpg becomes that button's picture.
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\tone.jpg")) {
                    ProcessImage(m1, toolboxEffects, 13);
                    // The explicit Dispose and the using's own Dispose both run, and Bitmap
                    // accepts the second call.
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\tone1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 14);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\cck.jpg")) {
                    ProcessImage(m1, toolboxEffects, 44);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\tone2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 15);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\lin2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 10);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\poc.jpg")) {
                    ProcessImage(m1, toolboxEffects, 38);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\geo.jpg")) {
                    ProcessImage(m1, toolboxEffects, 37);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\bd.jpg")) {
                    ProcessImage(m1, toolboxEffects, 19);
                    m1.Dispose();
                }

                // Collections are forced between groups of files so that the bitmaps disposed in
                // earlier groups can be reclaimed.
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\csk.jpg")) {
                    ProcessImage(m1, toolboxEffects, 53);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\geo9.jpg")) {
                    ProcessImage(m1, toolboxEffects, 54);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\geo8.jpg")) {
                    // Index 28 is written here and again from green2.jpg further down.
                    // ProcessImage waits for each write, so the later picture is the one the
                    // button keeps.
                    ProcessImage(m1, toolboxEffects, 28);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\mig.jpg")) {
                    ProcessImage(m1, toolboxEffects, 30);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\lin.jpg")) {
                    ProcessImage(m1, toolboxEffects, 17);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\line2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 27);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\win.jpg")) {
                    ProcessImage(m1, toolboxEffects, 60);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\pen.jpg")) {
                    ProcessImage(m1, toolboxEffects, 55);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\line1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 41);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\dig1.jpg")) {
                    // Low indices land on the first buttons: index 2 is effet3.
                    ProcessImage(m1, toolboxEffects, 2);
                    m1.Dispose();
                }
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\purple.jpg")) {
                    ProcessImage(m1, toolboxEffects, 22);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\tone3.jpg")) {
                    ProcessImage(m1, toolboxEffects, 12);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\pocy.jpg")) {
                    ProcessImage(m1, toolboxEffects, 62);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\pocb.jpg")) {
                    ProcessImage(m1, toolboxEffects, 63);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\brown1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 25);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\white.jpg")) {
                    ProcessImage(m1, toolboxEffects, 56);
                    m1.Dispose();
                }
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\green.jpg")) {
                    ProcessImage(m1, toolboxEffects, 20);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\blue.jpg")) {
                    ProcessImage(m1, toolboxEffects, 16);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\red.jpg")) {
                    ProcessImage(m1, toolboxEffects, 24);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\black.jpg")) {
                    ProcessImage(m1, toolboxEffects, 18);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\red2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 59);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\pen2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 34);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\blue2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 35);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\col2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 40);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\red1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 39);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\black1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 3);
                    m1.Dispose();
                }
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\clr.jpg")) {
                    ProcessImage(m1, toolboxEffects, 6);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\blue1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 31);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\green1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 29);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\orange.jpg")) {
                    ProcessImage(m1, toolboxEffects, 57);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\yellow.jpg")) {
                    ProcessImage(m1, toolboxEffects, 43);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\sketch.jpg")) {
                    ProcessImage(m1, toolboxEffects, 7);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\black2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 45);
                    m1.Dispose();
                }
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\lightgreen.jpg")) {
                    ProcessImage(m1, toolboxEffects, 26);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\walnut.jpg")) {
                    ProcessImage(m1, toolboxEffects, 11);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\rock3.jpg")) {
                    ProcessImage(m1, toolboxEffects, 47);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\lightyellow.jpg")) {
                    ProcessImage(m1, toolboxEffects, 61);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\tone4.jpg")) {
                    ProcessImage(m1, toolboxEffects, 46);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\main.jpg")) {
                    ProcessImage(m1, toolboxEffects, 5);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\purple1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 23);
                    m1.Dispose();
                }
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\silver1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 48);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\red3.jpg")) {
                    ProcessImage(m1, toolboxEffects, 58);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\gol.jpg")) {
                    ProcessImage(m1, toolboxEffects, 64);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\purple2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 21);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\brown3.jpg")) {
                    ProcessImage(m1, toolboxEffects, 51);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\red4.jpg")) {
                    ProcessImage(m1, toolboxEffects, 52);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\car3.jpg")) {
                    ProcessImage(m1, toolboxEffects, 50);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\rock2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 36);
                    m1.Dispose();
                }
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\rock6.jpg")) {
                    ProcessImage(m1, toolboxEffects, 65);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\rock5.jpg")) {
                    ProcessImage(m1, toolboxEffects, 32);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\clr1.jpg")) {
                    ProcessImage(m1, toolboxEffects, 9);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\green2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 28);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\silver.jpg")) {
                    ProcessImage(m1, toolboxEffects, 49);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\brown2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 42);
                    m1.Dispose();
                }
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\vintage.jpg")) {
                    ProcessImage(m1, toolboxEffects, 8);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\blue3.jpg")) {
                    ProcessImage(m1, toolboxEffects, 33);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\car2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 4);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\color.jpg")) {
                    // Index 0 is the first button, which holds effet1.
                    ProcessImage(m1, toolboxEffects, 0);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\gold.jpg")) {
                    ProcessImage(m1, toolboxEffects, 1);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\pink.jpg")) {
                    ProcessImage(m1, toolboxEffects, 66);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\silver2.jpg")) {
                    ProcessImage(m1, toolboxEffects, 67);
                    m1.Dispose();
                }
                GC.Collect();

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\glitter.jpg")) {
                    // Indices 69 to 85 fall in the run effet140 to effet174, where position n
                    // holds effet(n + 81). So index 69 is effet150 and index 85 is effet166.
                    ProcessImage(m1, toolboxEffects, 68);
                    m1.Dispose();
                }

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\motif.jpg")) {
                    ProcessImage(m1, toolboxEffects, 69);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\embos.jpg")) {
                    ProcessImage(m1, toolboxEffects, 70);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\pantone.jpg")) {
                    ProcessImage(m1, toolboxEffects, 71);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\gouache.jpg")) {
                    ProcessImage(m1, toolboxEffects, 72);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\watercolor.jpg")) {
                    ProcessImage(m1, toolboxEffects, 73);
                    m1.Dispose();
                }

                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\blackframe.jpg")) {
                    // The frame previews go to indices 84 down to 77, then 75 and 85. Each index
                    // is written once, so the order does not change the result.
                    ProcessImage(m1, toolboxEffects, 84);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\yellowframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 83);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\redframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 82);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\purpleframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 81);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\pinkframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 80);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\orangeframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 79);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\greyframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 78);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\greenframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 77);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\blueframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 75);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\whiteframe.jpg")) {
                    ProcessImage(m1, toolboxEffects, 85);
                    m1.Dispose();
                }

                // Last step of the first task. Nothing waits for this task.
                MemoryManage.minimizeMemory();
            });
            Task.Factory.StartNew(() => {
                // Second task: e2000.jpg to e2061.jpg go to toolboxEffects2 positions 0 to 61,
                // with the file number minus 2000 giving the position. Those buttons carry tags
                // 1000 to 1061.
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2000.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 0);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2001.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 1);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2002.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 2);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2003.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 3);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2004.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 4);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2005.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 5);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2006.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 6);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2007.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 7);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2008.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 8);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2009.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 9);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2010.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 10);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2011.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 11);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2012.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 12);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2013.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 13);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2014.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 14);
                    m1.Dispose();
                }
                // Memory is trimmed after e2014 and again after e2049, partway through the list.
                MemoryManage.minimizeMemory();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2015.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 15);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2016.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 16);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2017.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 17);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2018.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 18);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2019.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 19);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2020.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 20);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2021.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 21);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2022.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 22);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2023.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 23);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2024.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 24);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2025.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 25);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2026.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 26);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2027.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 27);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2028.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 28);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2029.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 29);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2030.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 30);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2031.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 31);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2032.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 32);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2033.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 33);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2034.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 34);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2035.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 35);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2036.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 36);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2037.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 37);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2038.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 38);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2039.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 39);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2040.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 40);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2041.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 41);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2042.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 42);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2043.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 43);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2044.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 44);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2045.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 45);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2046.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 46);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2047.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 47);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2048.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 48);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2049.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 49);
                    m1.Dispose();
                }
                MemoryManage.minimizeMemory();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2050.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 50);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2051.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 51);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2052.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 52);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2053.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 53);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2054.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 54);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2055.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 55);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2056.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 56);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2057.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 57);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2058.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 58);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2059.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 59);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2060.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 60);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e2061.jpg")) {
                    ProcessImage(m1, toolboxEffects2, 61);
                    m1.Dispose();
                }
            });
            Task.Factory.StartNew(() => {
                // Third task: e10001 to e10072 alternate between two toolboxes. An odd number NN
                // goes to toolboxColoreffects at (NN − 1) / 2, and an even one to
                // toolboxInstagramEffects at NN / 2 − 1. So e10005 lands at colour position 2 and
                // e10006 at toolboxInstagramEffects position 2.
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10001.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 0);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10002.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 0);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10003.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 1);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10004.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 1);
                    m1.Dispose();
                }
                // In this task a collection follows every four files.
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10005.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 2);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10006.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 2);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10007.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 3);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10008.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 3);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10009.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 4);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10010.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 4);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10011.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 5);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10012.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 5);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10013.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 6);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10014.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 6);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10015.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 7);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10016.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 7);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10017.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 8);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10018.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 8);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10019.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 9);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10020.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 9);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10021.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 10);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10022.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 10);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10023.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 11);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10024.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 11);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10025.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 12);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10026.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 12);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10027.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 13);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10028.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 13);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10029.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 14);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10030.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 14);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10031.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 15);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10032.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 15);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10033.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 16);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10034.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 16);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10035.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 17);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10036.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 17);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10037.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 18);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10038.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 18);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10039.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 19);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10040.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 19);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10041.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 20);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10042.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 20);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10043.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 21);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10044.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 21);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10045.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 22);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10046.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 22);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10047.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 23);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10048.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 23);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10049.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 24);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10050.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 24);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10051.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 25);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10052.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 25);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10053.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 26);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10054.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 26);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10055.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 27);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10056.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 27);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10057.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 28);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10058.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 28);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10059.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 29);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10060.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 29);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10061.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 30);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10062.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 30);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10063.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 31);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10064.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 31);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10065.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 32);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10066.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 32);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10067.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 33);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10068.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 33);
                    m1.Dispose();

                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10069.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 34);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10070.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 34);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10071.jpg")) {
                    ProcessImage(m1, toolboxColoreffects, 35);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10072.jpg")) {
                    ProcessImage(m1, toolboxInstagramEffects, 35);
                    m1.Dispose();
                }
                // The task ends after filling positions 0 to 35 of each of its two toolboxes.
                GC.Collect();
            });
            Task.Factory.StartNew(() => {
                // Fourth task: e10073 to e10076 fill toolboxKidsFrames positions 0 to 3, whose
                // buttons carry tags 2200 to 2203.
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10073.jpg")) {
                    ProcessImage(m1, toolboxKidsFrames, 0);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10074.jpg")) {
                    ProcessImage(m1, toolboxKidsFrames, 1);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10075.jpg")) {
                    ProcessImage(m1, toolboxKidsFrames, 2);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10076.jpg")) {
                    ProcessImage(m1, toolboxKidsFrames, 3);
                    m1.Dispose();
                }
                GC.Collect();
            });
            Task.Factory.StartNew(() => {
                // Fifth task: e10077 to e10087 fill toolboxVariousFrames positions 0 to 10, tags
                // 2300 to 2310.
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10077.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 0);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10078.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 1);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10079.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 2);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10080.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 3);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10081.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 4);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10082.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 5);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10083.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 6);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10084.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 7);
                    m1.Dispose();
                }
                GC.Collect();
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10085.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 8);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10086.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 9);
                    m1.Dispose();
                }
                using(Bitmap m1 = new Bitmap(CartoonizeHelper.path + "\\e10087.jpg")) {
                    ProcessImage(m1, toolboxVariousFrames, 10);
                    m1.Dispose();
                }
                GC.Collect();
                MemoryManage.minimizeMemory();

                // Hides the update notice when this task ends, which can happen before or after
                // the other four tasks finish.
                Dispatcher.BeginInvoke(new Action(() => {
                    progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
                    progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
                }));
            });
            // Runs on the calling thread right after the tasks are started, not after they finish.
            MemoryManage.minimizeMemory();
        }

        /// <summary>
        /// Re-encodes the GDI+ bitmap as JPEG in memory, decodes it into a WPF BitmapImage, and
        /// sets it as the picture of the button at position tVal in toolBox. The item there must be
        /// a Button whose Content is an Image, and an index past the end throws.
        /// </summary>
        private void ProcessImage(Bitmap m, Toolbox toolBox, int tVal) {
            using(var m1 = new System.IO.MemoryStream()) {
                // Saved as JPEG, so any transparency in the preview is lost.
                m.Save(m1, ImageFormat.Jpeg);
                m1.Position = 0;
                BitmapImage myBitmapImage = new BitmapImage();
                myBitmapImage.BeginInit();
                myBitmapImage.StreamSource = m1;
                // OnLoad decodes everything during EndInit, so the using may dispose the stream
                // right afterwards. Without it, the image would read from a closed stream later
                // on.
                myBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                myBitmapImage.EndInit();
                // UpdateIcons calls this from pool threads: the frozen picture may cross to the
                // control's thread, where the toolbox is touched.
                myBitmapImage.Freeze();
                // Invoke, not BeginInvoke: the pool thread waits until the picture is set, so
                // writes to one toolbox happen in call order.
                Dispatcher.Invoke(new Action(() => {
                    // toolBox.Items is read on the UI thread, which owns the control.
                    Button b = (toolBox.Items[tVal] as Button);
                    Image i = (b.Content as Image);
                    i.Source = myBitmapImage;
                }));
            }
            MemoryManage.minimizeMemory();
        }
        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            var printDlg = new System.Windows.Controls.PrintDialog();
            if(printDlg.ShowDialog() == true) {
                // The canvas picture is drawn into a DrawingVisual at its own size and centred in
                // the printable area. Example: an area 816 wide and a 600-wide image give X = 108.
                // An image wider than the area gets X = 0 and starts at the left edge.
                var image = drawingCanvas.GetImageSource();
                var visual = new DrawingVisual();
                using(var drawingContext = visual.RenderOpen()) {
                    drawingContext.DrawImage(image, new System.Windows.Rect {
                        Width = image.Width, Height = image.Height,
                        X = Math.Max(0, ((printDlg.PrintableAreaWidth - image.Width) / 2)),
                        Y = Math.Max(0, (printDlg.PrintableAreaHeight - image.Height) / 2)
                    });
                }
                // The second argument is the job description shown in the print queue.
                printDlg.PrintVisual(visual, "My Image");
            }
        }

        private void btnShare_Click(object sender, RoutedEventArgs e) {
            // Login
            if(!fbLogin.IsLoggedIn) {
                // Shown only when not logged in. The check below runs again because the user may
                // close the dialog without logging in.
                fbLogin.ShowDialog();
            }

            // Upload
            if(fbLogin.IsLoggedIn) {

                // A BackgroundWorker started from the UI thread runs DoWork on a pool thread and
                // raises RunWorkerCompleted back on the UI thread, where the progress bar can be
                // touched.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += worker_DoWork;
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;

                SetProgressBarVisibility(System.Windows.Visibility.Visible, null, false);

                // The canvas is exported and written to disk before the worker starts, and the
                // worker reads only the path from tempSForUpload.
                var img = drawingCanvas.ExportToImage();
                tempSForUpload = System.IO.Path.GetTempFileName();
                // The same '.tmp' to '.jpg' swap as in btnSave_Click.
                tempSForUpload = tempSForUpload.Substring(0, tempSForUpload.Length - 3) + "jpg";
                img.Save(tempSForUpload, System.Drawing.Imaging.ImageFormat.Jpeg);
                // start your WorkerThread
                worker.RunWorkerAsync();
            }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // your final calculated value
            Boolean value = (Boolean)e.Result;
            // DoWork catches every exception and always sets a Boolean, so the cast above always
            // finds one. The bar is hidden on success and failure alike, with showRegWindow set.
            SetProgressBarVisibility(System.Windows.Visibility.Hidden, null, true);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e) {
            // Any exception raised on the way ends in a false result, so the worker itself never
            // fails.
            try {
                // do some heavy work here but don't forget to set the 
                // Result Property of the DoWorkEventArgs object. 
                // This is the way to get the result back from the worker thread.
                e.Result = false;

                // The Status argument carries a fixed link string, which becomes the message text
                // of the posted photo.
                e.Result = PostImage(fbLogin.AccessToken, "https://www.facebook.com/examplepage", tempSForUpload);
            } catch(Exception) {
                e.Result = false;
            }
        }

        /// <summary>
        /// Posts the file to the Graph API 'me/photos' edge with Status as the message. It returns
        /// true when Post returns without throwing and false on any exception, and the response is
        /// not examined.
        /// </summary>
        public bool PostImage(string AccessToken, string Status, string ImagePath) {
            try {
                var fb = new Facebook.FacebookClient(AccessToken);
                // The file stream stays open, through the using, until Post has sent it.
                using(var image = File.OpenRead(ImagePath)) {
                    var result = fb.Post("/me/photos", new {
                        message = Status,
                        source = new Facebook.FacebookMediaStream {
                            ContentType = "image/jpg",
                            FileName = Path.GetFileName(ImagePath)
                        }.SetValue(image)
                    });
                }
                return true;
            } catch {
                return false;
            }
        }

        private void Button_Click_3(object sender, RoutedEventArgs e) {
            // Flattens the canvas into a new JPEG, makes it lastApply and runs conversion 902 on
            // it. The temp folder is created here as well, because MainExecutablesPath1 is
            // otherwise set up only by ShowOpenDialog.
            CartoonizeHelper.DeleteEffectImages();
            if(!Directory.Exists(MainExecutablesPath1 + "IgeCP\\tempfiles")) {
                Directory.CreateDirectory(MainExecutablesPath1 + "IgeCP\\tempfiles");
            }
            var img = drawingCanvas.ExportToImage();
            string tempS = Path.GetTempFileName();
            tempS = tempS.Substring(0, tempS.Length - 3) + "jpg";
            img.Save(tempS, System.Drawing.Imaging.ImageFormat.Jpeg);

            lastApply = tempS;
            drawingCanvas.DeleteAll();
            drawingCanvas.SetBackground(lastApply);
            ApplyEffectButton.Visibility = System.Windows.Visibility.Hidden;
            Button_Undo.Visibility = System.Windows.Visibility.Hidden;

            MemoryManage.minimizeMemory();

            progressbartext.Visibility = System.Windows.Visibility.Hidden;
            progressbartext.Visibility = System.Windows.Visibility.Hidden;
            progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
            progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;

            // ApplyEffect shows the parent's bar without text, and the call after it replaces that
            // with 'Apply in Progress...'.
            ApplyEffect(902, null);
            SetProgressBarVisibility(System.Windows.Visibility.Visible, "Apply in Progress...", false);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e) {
            // The same flattening as Button_Click_3, but with no conversion and no
            // DeleteEffectImages call. The canvas becomes one layer, and the flattened file
            // becomes what the next effect and Undo start from.
            var img = drawingCanvas.ExportToImage();
            string tempS = Path.GetTempFileName();
            tempS = tempS.Substring(0, tempS.Length - 3) + "jpg";
            img.Save(tempS, System.Drawing.Imaging.ImageFormat.Jpeg);

            lastApply = tempS;
            drawingCanvas.DeleteAll();
            drawingCanvas.SetBackground(lastApply);
            ApplyEffectButton.Visibility = System.Windows.Visibility.Hidden;
            Button_Undo.Visibility = System.Windows.Visibility.Hidden;

            MemoryManage.minimizeMemory();

            progressbartext.Visibility = System.Windows.Visibility.Hidden;
            progressbartext.Visibility = System.Windows.Visibility.Hidden;
            progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
            progressbartext_Update.Visibility = System.Windows.Visibility.Hidden;
            SetProgressBarVisibility(System.Windows.Visibility.Visible, "Apply in Progress...", false);

        }


        /// <summary>
        /// This method will save the given effect name to the application's settings file
        /// </summary>
        /// <param name="effectName">Name of the effect to save</param>
        public static void SaveDefaultEffect(string effectName) {
            //Getting User's Profile Directory
            string userPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            //Combining the User's Profile directory with the application's folder
            string path = userPath + "\\iToon\\";

            //Checking if the directory exist or not
            if(!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // ReadDefaultEffect builds the same name, so the two must match. StreamWriter with
            // append set to false replaces any earlier content.
            string fileLocation = path + "ImageCartoonizerPremiumEffect0.txt";

            //Creating a file along with its path
            using(StreamWriter writer = new StreamWriter(fileLocation, false)) {
                //Writing effect to the file
                writer.Write(effectName);
            }
        }

        /// <summary>
        /// Reads the previously saved effect name from the application's settings file
        /// </summary>
        /// <returns>Returns either empty string or previously saved effect name</returns>
        public static string ReadDefaultEffect() {
            // Stays empty when no file exists.
            string effectName = "";

            //Getting User's Profile Directory
            string userPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            //Combining the User's Profile directory with the application's folder
            string path = userPath + "\\iToon\\";

            // Reading also creates the folder, as a side effect.
            if(!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }

            if(Directory.Exists(path)) {
                string fileLocation = path + "ImageCartoonizerPremiumEffect0.txt";

                //Checking if the given file exist or not
                if(File.Exists(fileLocation)) {
                    //Reading the content of the file
                    using(StreamReader reader = new StreamReader(fileLocation)) {
                        // Only the first line is returned. For an empty file ReadLine returns
                        // null, so the result is null rather than an empty string.
                        effectName = reader.ReadLine();
                    }
                }
            }

            return effectName;
        }


    }
}

/*
 * Runs a borderless WPF dialog where the user picks one cartoon effect from a set of toggle
 * buttons and a conversion quality from three radio buttons. The toggle handlers act like a radio
 * group: checking one effect unchecks the others, and clicking a checked effect keeps it checked.
 * On confirmation, the chosen button's Tag is parsed into EffectType and the quality string goes
 * into the static HD_Conversion_Value, so a caller reads both after ShowDialog returns true.
 * Custom header buttons drag, minimize, close and toggle a hand-made maximize.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using CartoonArtBatch.Properties;

namespace CartoonArtBatch
{
    public partial class EffectSelector : Window
    {
        /// <summary>
        /// Bounds saved just before the hand-made maximize and restored on the next toggle, so they
        /// are only meaningful while isMaximized is true.
        /// </summary>
        private Rect defaultRect;
        private bool isMaximized = false;
        /// <summary>
        /// Keeps its default of 0 unless a choice is confirmed.
        /// </summary>
        private int effectType;
        /// <summary>
        /// Static, so the last confirmed quality ("SD", "HD" or "Full_HD") is shared by every
        /// instance and outlives the dialog. It starts empty and changes only when a choice is
        /// confirmed.
        /// </summary>
        public static string HD_Conversion_Value = string.Empty;
        public EffectSelector()
        {
            InitializeComponent();
        }

        public EffectSelector(string passname, string path)
        {
            InitializeComponent();
        }

        public int EffectType
        {
            get
            {
                return this.effectType;
            }
            set
            {
                this.effectType = value;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If no element named PART_Title is found, no drag handler is attached and the window
            // cannot be dragged by its title.
            FrameworkElement title = (FrameworkElement)this.FindName("PART_Title");

            // Both header columns start at zero width, and btnMaximize_Click later widens one of
            // them, depending on the maximized state.
            gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);
            gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
            if (title != null)
            {
                title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            }
        }

        void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Maximizing sets the size to SystemParameters.WorkArea instead of setting WindowState, so
        /// the window fills the work area rather than the whole screen.
        /// </summary>
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (isMaximized == false)
            {
                // Left and Top come from the current position, while width and height come from
                // RestoreBounds.
                defaultRect = new Rect(Left, Top, RestoreBounds.Width, RestoreBounds.Height);
                this.Width = SystemParameters.WorkArea.Width;
                this.Height = SystemParameters.WorkArea.Height;
                this.Left = SystemParameters.WorkArea.Left;
                this.Top = SystemParameters.WorkArea.Top;
                isMaximized = true;

                // The two header columns swap widths on each toggle, so only one of them is
                // visible at a time.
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
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            // Starts the process for the URL held in the BuyNowUrl application setting.
            System.Diagnostics.Process.Start(Settings.Default.BuyNowUrl);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // This list matches the one in ToggleButton_Checked, and an effect button takes part
            // in selection and confirmation only if it is in both lists. For example, with
            // btnEffect7 checked and radioButtonHD selected, HD_Conversion_Value becomes "HD" and
            // effectType becomes the number in btnEffect7's Tag.
            List<ToggleButton> lst = new List<ToggleButton>()
            {
                  btnEffect0
    ,btnEffect1
    ,btnEffect2
    ,btnEffect7
    ,btnEffect8
    ,btnEffect10
    ,btnEffect13
    ,btnEffect14
    ,btnEffect15
    ,btnEffect16
    ,btnEffect18
    ,btnEffect19
    ,btnEffect20
    ,btnEffect22
    ,btnEffect23
    ,btnEffect24
    ,btnEffect25
    ,btnEffect26
    ,btnEffect27
    ,btnEffect28
    ,btnEffect29
    ,btnEffect30
    ,btnEffect31
            };

            foreach (var y in lst)
            {
                if (y.IsChecked.GetValueOrDefault())
                {
                    // The radio buttons are tested in the order SD, HD, Full HD. If none is
                    // selected, a message is shown and the dialog stays open.
                    if (radioButtonSD.IsChecked.GetValueOrDefault())
                        HD_Conversion_Value = "SD";
                    else if (radioButtonHD.IsChecked.GetValueOrDefault())
                        HD_Conversion_Value = "HD";
                    else if (radioButtonFullHD.IsChecked.GetValueOrDefault())
                        HD_Conversion_Value = "Full_HD";
                    else
                    {
                        MessageBox.Show("Please select Conversion Quality");
                        return;
                    }

                    // The Tag must hold an integer string, because int.Parse throws on anything
                    // else.
                    this.effectType = int.Parse(y.Tag.ToString());
                    // DialogResult can only be set on a window opened with ShowDialog. Setting it
                    // closes the window, so it is set only once the choice is complete.
                    this.DialogResult = true;
                    this.Close();
                }
            }

            // When no effect is checked, the dialog closes without DialogResult being set, so
            // ShowDialog returns false.
            this.Close();

        }

        /// <summary>
        /// Confirms with btnEffect0's effect whichever button is checked, and leaves
        /// HD_Conversion_Value unchanged.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.effectType = int.Parse(btnEffect0.Tag.ToString());
            this.Close();
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // The sender is the button just checked, and every other listed button is unchecked.
            ToggleButton chkBox = sender as ToggleButton;
            List<ToggleButton> lst = new List<ToggleButton>()
            {
                  btnEffect0
    ,btnEffect1
    ,btnEffect2
    ,btnEffect7
    ,btnEffect8
    ,btnEffect10
    ,btnEffect13
    ,btnEffect14
    ,btnEffect15
    ,btnEffect16
    ,btnEffect18
    ,btnEffect19
    ,btnEffect20
    ,btnEffect22
    ,btnEffect23
    ,btnEffect24
    ,btnEffect25
    ,btnEffect26
    ,btnEffect27
    ,btnEffect28
    ,btnEffect29
    ,btnEffect30
    ,btnEffect31
            };

            foreach(var k in lst )
            {
                if(k != chkBox)
                {
                    k.IsChecked = false;
                }
            }
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // If the click has just unchecked the button, it is checked again, so the current
            // effect cannot be cleared by clicking it.
            ToggleButton chkBox = sender as ToggleButton;

            if (chkBox != null)
            {
                if (chkBox.IsChecked.GetValueOrDefault() == false)
                {
                    chkBox.IsChecked = true;
                }
            }
        }
    }
}

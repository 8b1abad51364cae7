/*
 * A dialog window that lets the user pick exactly one image effect from a set of toggle buttons
 * and exposes the choice through EffectType. The toggle handlers keep the buttons acting like a
 * radio group. The confirm handlers read the checked button's Tag as an integer, set DialogResult
 * and close. The remaining handlers drive a custom title bar: dragging, closing, minimizing and a
 * manual maximize/restore that resizes the window to the work area and remembers the previous
 * bounds in shared fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ImageCartoonizer
{
    /// <summary>
    /// Interaction logic for EffectSelector.xaml
    /// </summary>
    public partial class EffectSelector : Window
    {
        /// <summary>
        /// Bounds saved just before maximizing, so that restoring can put the window back at the
        /// same position and size.
        /// </summary>
        private Rect defaultRect;
        /// <summary>
        /// Tracks which of the two states btnMaximize_Click is toggling between. It starts false,
        /// so the first click maximizes.
        /// </summary>
        private bool isMaximized = false;
        /// <summary>
        /// Effect id parsed from a checked toggle button's Tag. It stays 0 unless a confirm handler
        /// sets it.
        /// </summary>
        private int effectType;
        public int EffectType
        {
            get { return effectType; }
            set { effectType = value; }
        }
        public EffectSelector()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Both arguments are ignored, so this behaves the same as the parameterless constructor.
        /// </summary>
        public EffectSelector(string passname, string path)
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Dragging is wired in code, not markup. If no element named PART_Title is found, the
            // window simply cannot be dragged.
            FrameworkElement title = (FrameworkElement)this.FindName("PART_Title");
            // Both header columns start at zero star width. btnMaximize_Click later gives one of
            // them a width of 1 star, depending on state.
            this.gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);
            this.gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
            if (title != null)
            {
                title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            }
        }
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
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
                // Uses RestoreBounds for the size but the current Left and Top for the position.
                defaultRect = new Rect(this.Left, this.Top, this.RestoreBounds.Width, this.RestoreBounds.Height);
                // Sizes the window to SystemParameters.WorkArea instead of setting
                // WindowState.Maximized. The later restore therefore only has to reassign these
                // four properties.
                this.Width = SystemParameters.WorkArea.Width;
                this.Height = SystemParameters.WorkArea.Height;
                this.Left = SystemParameters.WorkArea.Left;
                this.Top = SystemParameters.WorkArea.Top;
                isMaximized = true;
                // While maximized, column 2 is visible and column 1 collapsed. The else branch
                // swaps them back.
                this.gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                this.gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                this.Width = defaultRect.Width;
                this.Height = defaultRect.Height;
                this.Left = defaultRect.Left;
                this.Top = defaultRect.Top;
                isMaximized = false;
                this.gdHeaderButtons.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);
                this.gdHeaderButtons.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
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
            System.Diagnostics.Process.Start(Properties.Settings.Default.BuyNowUrl);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Set before the loop, so the caller sees true even if no button is checked. In that
            // case effectType keeps its previous value.
            DialogResult = true;
            List<ToggleButton> btnEffectList = new List<ToggleButton>()
            {
               btnEffect1,btnEffect2,btnEffect3,btnEffect28,btnEffect29,btnEffect42,btnEffect69,
               btnEffect70,btnEffect71,btnEffect72,btnEffect73,btnEffect74,btnEffect75,btnEffect76,
               btnEffect77,btnEffect78,btnEffect79,btnEffect80,btnEffect81,btnEffect82,btnEffect83,
               btnEffect84,btnEffect85,btnEffect86,btnEffect87,btnEffect88,btnEffect89,btnEffect90,
               btnEffect91,btnEffect92,btnEffect93,btnEffect94,btnEffect95,btnEffect96,btnEffect97,
               btnEffect98,btnEffect99,btnEffect100,btnEffect101,btnEffect102,btnEffect114,btnEffect115,
               btnEffect116,btnEffect117,btnEffect118,btnEffect119,btnEffect120,btnEffect121,btnEffect122,
               btnEffect123,btnEffect124,btnEffect125,btnEffect126,btnEffect127,btnEffect140,btnEffect181,
               btnEffect185
            };
            foreach (ToggleButton tbtnEffect in btnEffectList)
            {
                if (tbtnEffect.IsChecked.GetValueOrDefault())
                {
                    // Int32.Parse throws if the Tag is null-converted or not an integer. Every
                    // listed button's Tag must therefore hold an integer string.
                    effectType = Int32.Parse(tbtnEffect.Tag.ToString());
                    Close();
                }
            }
            Close();
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            // Confirms with btnEffect185's Tag regardless of which toggle button is checked.
            effectType = Int32.Parse(btnEffect185.Tag.ToString());
            Close();
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton selectedTbtn = sender as ToggleButton;
            List<ToggleButton> btnEffectList = new List<ToggleButton>()
            {
               btnEffect1,btnEffect2,btnEffect3,btnEffect28,btnEffect29,btnEffect42,btnEffect69,
               btnEffect70,btnEffect71,btnEffect72,btnEffect73,btnEffect74,btnEffect75,btnEffect76,
               btnEffect77,btnEffect78,btnEffect79,btnEffect80,btnEffect81,btnEffect82,btnEffect83,
               btnEffect84,btnEffect85,btnEffect86,btnEffect87,btnEffect88,btnEffect89,btnEffect90,
               btnEffect91,btnEffect92,btnEffect93,btnEffect94,btnEffect95,btnEffect96,btnEffect97,
               btnEffect98,btnEffect99,btnEffect100,btnEffect101,btnEffect102,btnEffect114,btnEffect115,
               btnEffect116,btnEffect117,btnEffect118,btnEffect119,btnEffect120,btnEffect121,btnEffect122,
               btnEffect123,btnEffect124,btnEffect125,btnEffect126,btnEffect127,btnEffect140,
               btnEffect181,btnEffect185
            };
            // Unchecking every other button keeps at most one checked. The list must be kept in
            // step with the one in Button_Click_1.
            foreach (ToggleButton tbtnEffect in btnEffectList)
            {
                if (tbtnEffect != selectedTbtn)
                {
                    tbtnEffect.IsChecked = false;
                }
            }
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton selectedTbtn = sender as ToggleButton;
            if (selectedTbtn != null)
            {
                // A ToggleButton flips its own state before raising Click. Clicking an already
                // checked button therefore unchecks it first, and this handler checks it again.
                // Together with ToggleButton_Checked, this means a selection can be moved but not
                // cleared.
                if (!selectedTbtn.IsChecked.GetValueOrDefault())
                {
                    selectedTbtn.IsChecked = true;
                }
            }
        }

    }
}

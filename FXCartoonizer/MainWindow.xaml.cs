using Cartoonizer.ToolsLib;

namespace FXCartoonizer
{
    /// <summary>
    /// Hosts MainControl, whose registration check runs once the window has loaded; the progress
    /// overlay, registration and About come from EffectsWindow.
    /// </summary>
    public partial class MainWindow : EffectsWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            Loaded += (sender, e) => mainControl.CheckForRegistration();
        }
    }
}

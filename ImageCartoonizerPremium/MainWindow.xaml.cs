using Cartoonizer.ToolsLib;

namespace ImageCartoonizerPremium
{
    /// <summary>Hosts MainControl; the progress overlay, registration and About come from EffectsWindow.</summary>
    public partial class MainWindow : EffectsWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

using System.Configuration;

namespace ImageCartoonizerPremium.Properties
{
    /// <summary>The addresses that the program opens in the browser.</summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://imagecartoonizerpremium.example/help")]
        public string HelpUrl
        {
            get { return (string)this["HelpUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://imagecartoonizerpremium.example/painter")]
        public string PainterUrl
        {
            get { return (string)this["PainterUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://imagecartoonizerpremium.example/buynow")]
        public string BuyNowUrl
        {
            get { return (string)this["BuyNowUrl"]; }
        }
    }
}

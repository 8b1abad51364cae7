using System.Configuration;

namespace FXCartoonizer.Properties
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
        [DefaultSettingValue("https://fxcartoonizer.example/help")]
        public string HelpUrl
        {
            get { return (string)this["HelpUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://fxcartoonizer.example/batch")]
        public string BatchUrl
        {
            get { return (string)this["BatchUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://fxcartoonizer.example/buynow")]
        public string BuyNowUrl
        {
            get { return (string)this["BuyNowUrl"]; }
        }
    }
}

using System.Configuration;

namespace ImageCartoonizer.Properties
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
        [DefaultSettingValue("https://imagecartoonizer.example/buynow")]
        public string BuyNowUrl
        {
            get { return (string)this["BuyNowUrl"]; }
        }
    }
}

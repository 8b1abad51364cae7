using Cartoonizer.ToolsLib;
using ImageCartoonizerPremium.Properties;

namespace ImageCartoonizerPremium
{
    public enum ApplicationStat { Registered, Expired, Trial, TrialFirst };

    public enum DataStorageStatus { Registered, Expired, Trial, TrialFirst };

    /// <summary>ImageCartoonizerPremium's licence: the shared check, its result kept in a DataStorage record.</summary>
    public class Secure : Licence
    {
        public static Secure Instance { get; } = new Secure();

        public DataStorage Storage { get; } = new DataStorage();

        private Secure() : base(@"Software\ImageCartoonizerPremium\Protection", Settings.Default.BuyNowUrl)
        {
        }

        public ApplicationStat IsRegistered
        {
            get { return (ApplicationStat)State; }
            set { State = (LicenceState)value; }
        }

        public void Algorithm()
        {
            Check();
        }

        protected override void Keep()
        {
            Storage.Status = (DataStorageStatus)State;
            Storage.InstallTime = InstallTime;
            Storage.UseTime = UseTime;
            Storage.Password = Password;
        }
    }
}

using System;
using FXCartoonizer;
using Microsoft.Win32;
using Xunit;

namespace Licence.Tests
{
    // Runs the product's Secure on a registry key of its own per test; no valid key exists here,
    // so every run is unregistered.
    public class SecureTests : IDisposable
    {
        private const string Root = @"Software\Cartoonizer.Licence.Tests";
        private readonly string _key = Root + @"\" + Guid.NewGuid().ToString("N");
        private readonly Secure _secure = Secure.Instance;

        public SecureTests()
        {
            _secure.RegKey = _key;
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(_key, false);
            using (RegistryKey root = Registry.CurrentUser.OpenSubKey(Root))
                if (root != null && root.SubKeyCount == 0)
                    Registry.CurrentUser.DeleteSubKey(Root, false);
        }

        private void SetValue(string name, string value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(_key))
                rk.SetValue(name, value);
        }

        private static string Ticks(DateTime time)
        {
            return time.Ticks.ToString();
        }

        [Fact]
        public void FirstRunIsTrialFirstAndALaterRunTrial()
        {
            _secure.Algorithm();
            Assert.Equal(ApplicationStat.TrialFirst, _secure.IsRegistered);

            _secure.Algorithm();
            Assert.Equal(ApplicationStat.Trial, _secure.IsRegistered);
        }

        [Fact]
        public void InstallTimePastTheTrialPeriodIsExpired()
        {
            _secure.Algorithm();
            SetValue("InstallTime", Ticks(DateTime.UtcNow.AddDays(-(Secure.TrialDays + 1))));

            _secure.Algorithm();

            Assert.Equal(ApplicationStat.Expired, _secure.IsRegistered);
        }

        [Fact]
        public void ClockSetBackBeforeTheLastUseIsExpired()
        {
            _secure.Algorithm();
            SetValue("UseTime", Ticks(DateTime.UtcNow.AddHours(2)));

            _secure.Algorithm();

            Assert.Equal(ApplicationStat.Expired, _secure.IsRegistered);
        }

        [Fact]
        public void UnreadableRecordIsExpired()
        {
            SetValue("InstallTime", "yesterday");

            _secure.Algorithm();

            Assert.Equal(ApplicationStat.Expired, _secure.IsRegistered);
        }

        [Fact]
        public void StoredPasswordIsReadBackByDecryptAndAWrongOneStaysInTrial()
        {
            string encrypted = Secure.Encrypt("ABCD-1234", true);
            Assert.NotEqual("ABCD-1234", encrypted);
            SetValue("Password", encrypted);

            _secure.Algorithm();

            Assert.Equal("ABCD-1234", _secure.Password);
            Assert.Equal(ApplicationStat.TrialFirst, _secure.IsRegistered);
        }

        [Fact]
        public void RegisterRefusesAWrongOrEmptyKeyAndStoresNothing()
        {
            _secure.Algorithm();

            Assert.False(_secure.Register(""));
            Assert.False(_secure.Register("not a key"));
            Assert.False(_secure.Register(Convert.ToBase64String(new byte[256])));

            Assert.Equal(ApplicationStat.TrialFirst, _secure.IsRegistered);
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(_key))
                Assert.Null(rk.GetValue("Password"));
        }
    }
}

/*
 * Holds a status, two timestamps and a password as a mutable record; every property reads and
 * writes its backing field directly, with no checks.
 */
using System;

namespace ImageCartoonizerPremium
{
    public class DataStorage
    {
        private DataStorageStatus _Status;
        /// <summary>
        /// Until set, both times stay DateTime.MinValue and the password stays null.
        /// </summary>
        private DateTime _InstallTime;
        private DateTime _UseTime;
        private string _Password;
        public DataStorageStatus Status { get => _Status; set => _Status = value; }
        public DateTime InstallTime { get => _InstallTime; set => _InstallTime = value; }
        public DateTime UseTime { get => _UseTime; set => _UseTime = value; }
        public string Password { get => _Password; set => _Password = value; }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace ElveZa
{
    /// <summary>
    /// The data-system login of one console (LCC serial number), kept in the registry under
    /// ACQ-LCC\Configurations\ACQ-LCC#serial as Database, UserName and the password as binary.
    /// </summary>
    public class LCCEmpowerCredentials
    {
        private const string KEYVALUE_DATABASE = "Database";
        private const string KEYVALUE_USERNAME = "UserName";
        private const string KEYVALUE_PASSWORD = "Password";

        private string _LCCSerialNumber = String.Empty;
        private string _Database = String.Empty;
        private string _UserName = String.Empty;
        private string _Password = String.Empty;

        public string LCCSerialNumber
        {
            get { return _LCCSerialNumber; }
            set { _LCCSerialNumber = value; }
        }

        public string Database
        {
            get { return _Database; }
            set { _Database = value; }
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// The password protected with the framework's data protection for this machine
        /// (ProtectedData, local machine scope), as it is stored in the registry.
        /// </summary>
        public byte[] EncryptedPassword
        {
            get { return ProtectedData.Protect(Encoding.UTF8.GetBytes(_Password), null, DataProtectionScope.LocalMachine); }
        }

        /// <summary>
        /// The credentials used when a console has none of its own: serial "Generic", no database.
        /// </summary>
        public void LoadDefaults()
        {
            LCCSerialNumber = "Generic";
            Database = String.Empty;
            UserName = "System";
            Password = "manager";
        }

        /// <summary>
        /// Writes the credentials under ACQ-LCC\Configurations, creating the serial's key or
        /// replacing its values.
        /// </summary>
        public void SaveToRegistry()
        {
            string registry_key = @"SOFTWARE\Talrelor\Instruments\ACQ-LCC\Configurations\" + "ACQ-LCC#" + LCCSerialNumber;
            using (RegistryKey regkey_creds = Registry.LocalMachine.CreateSubKey(registry_key))
            {
                regkey_creds.SetValue(KEYVALUE_DATABASE, Database, RegistryValueKind.String);
                regkey_creds.SetValue(KEYVALUE_USERNAME, UserName, RegistryValueKind.String);
                regkey_creds.SetValue(KEYVALUE_PASSWORD, EncryptedPassword, RegistryValueKind.Binary);
            }
        }
    }
}

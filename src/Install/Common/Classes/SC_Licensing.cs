using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The machine key of this server and the checks of the licence keys issued for it.
    /// </summary>
    /// <remarks>
    /// No scheme to verify a licence key is held here: a key can only be told apart as empty,
    /// malformed or well-formed, and no key is accepted. The licensed details (users,
    /// processors, expiry, product) are only ever filled from a verified key, so they keep their
    /// empty values.
    /// </remarks>
    public class SC_Licensing
    {
        #region Fields
        // Keys are given as 20 or 36 word characters (the licence panel takes exactly these
        // from the clipboard; 36 is the textbox's MaxLength).
        private static readonly Regex KeyFormat = new Regex(@"^(\w{20}|\w{36})$", RegexOptions.Compiled);

        private readonly string _licenseFolder;
        private string _machineKey;
        #endregion

        #region Constructor
        /// <param name="licenseFolder">The folder the licence belongs to: the host server's bin
        /// folder, or the install folder for forms licences.</param>
        public SC_Licensing(string licenseFolder)
        {
            _licenseFolder = licenseFolder ?? string.Empty;
            LicenseKey = string.Empty;
            LicensedProduct = string.Empty;
            LicensedType = string.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The key that identifies this machine in the licence keys issued for it. It is worked
        /// out from the machine's name and its installation GUID (the MachineGuid Windows keeps
        /// under HKLM\SOFTWARE\Microsoft\Cryptography), so it is the same on every run on one
        /// machine. A key typed in by hand may be set in its place.
        /// </summary>
        public string MachineKey
        {
            get
            {
                if (_machineKey == null)
                {
                    _machineKey = ComputeMachineKey(Environment.MachineName, ReadMachineGuid());
                    SC_Trace.Write("Machine key worked out for license folder: {0}", _licenseFolder);
                }
                return _machineKey;
            }
            set { _machineKey = value; }
        }

        public string LicenseKey { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public DateTime ExpiryDate { get; private set; }

        public bool Expires { get; private set; }

        public int LicensedProcessors { get; private set; }

        public int LicensedUsers { get; private set; }

        public string LicensedProduct { get; private set; }

        public string LicensedType { get; private set; }
        #endregion

        #region Licence checks
        /// <summary>
        /// Checks LicenseKey for this machine and the product type. Refused: there is no scheme
        /// to verify a key with.
        /// </summary>
        public bool ValidPearlLicense(string productType)
        {
            SC_Trace.Write("Validate license key for product type: {0}", productType);
            return Refuse(LicenseKey);
        }

        /// <summary>
        /// Checks a saved-point key (LicenseKey with its User and Password). Refused: there is no
        /// scheme to verify a key with.
        /// </summary>
        public bool ValidSavedPointLicense()
        {
            SC_Trace.Write("Validate saved point license for user: {0}", string.IsNullOrEmpty(User) ? "(empty)" : User);
            return Refuse(LicenseKey);
        }

        /// <summary>
        /// True when a licence key stored in the database for this machine is valid (and, unless
        /// allowExpired, not expired).
        /// </summary>
        public static bool CurrentMachineLicenseValid(string licenseFolder, string connectionString, bool allowExpired)
        {
            SC_Trace.WriteIndent("Check the license of the current machine");
            bool valid = false;
            SC_Licensing license = new SC_Licensing(licenseFolder);
            foreach (string key in ReadMachineLicenseKeys(license.MachineKey, connectionString))
            {
                license.LicenseKey = key;
                if (license.ValidPearlLicense(null) && (allowExpired || !license.Expires || license.ExpiryDate > DateTime.Now))
                {
                    valid = true;
                    break;
                }
            }
            SC_Trace.WriteUnindent("Current machine license valid: " + valid);
            return valid;
        }

        /// <summary>
        /// The licensed type ("DEVELOPER", "SUBSCRIPTION"...) of the first valid licence key
        /// stored in the database for this machine, or an empty string when there is none.
        /// </summary>
        public static string GetPearlLicenseTypeFromDB(string licenseFolder, string connectionString)
        {
            SC_Licensing license = new SC_Licensing(licenseFolder);
            foreach (string key in ReadMachineLicenseKeys(license.MachineKey, connectionString))
            {
                license.LicenseKey = key;
                if (license.ValidPearlLicense(null))
                {
                    SC_Trace.Write("License type from database: {0}", license.LicensedType);
                    return license.LicensedType;
                }
            }
            SC_Trace.Write("No valid license found in the database for this machine.");
            return string.Empty;
        }

        /// <summary>
        /// True when the machine holds a valid subscription key for the product and the
        /// subscription keys in the database do not exceed the limit.
        /// </summary>
        public static bool ValidNumberOfSubscriptionLicenses(int limit, string licenseFolder, string productType, string connectionString)
        {
            SC_Trace.WriteIndent("Check the number of subscription licenses");
            int subscriptions = 0;
            SC_Licensing license = new SC_Licensing(licenseFolder);
            foreach (string key in ReadAllLicenseKeys(connectionString))
            {
                license.LicenseKey = key;
                if (license.ValidPearlLicense(productType) && license.LicensedType.Equals("SUBSCRIPTION", StringComparison.OrdinalIgnoreCase))
                {
                    subscriptions++;
                }
            }
            bool valid = subscriptions > 0 && subscriptions <= limit;
            SC_Trace.WriteUnindent(string.Format("Valid subscription licenses: {0}, limit: {1}, valid: {2}", subscriptions, limit, valid));
            return valid;
        }
        #endregion

        #region Private
        private static bool Refuse(string key)
        {
            if (string.IsNullOrEmpty(key) || key.Trim().Length == 0)
            {
                SC_Trace.Write("License key refused: no key given.");
            }
            else if (!KeyFormat.IsMatch(key.Trim()))
            {
                SC_Trace.Write("License key refused: the key is not in the licence key format.");
            }
            else
            {
                SC_Trace.Write("License key refused: the key can't be verified.");
            }
            return false;
        }

        /// <summary>
        /// 20 hexadecimal digits from the SHA-256 of the upper-cased machine name and the
        /// machine GUID.
        /// </summary>
        private static string ComputeMachineKey(string machineName, string machineGuid)
        {
            string identity = (machineName ?? string.Empty).ToUpperInvariant() + "|" + (machineGuid ?? string.Empty).ToUpperInvariant();
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(identity));
                StringBuilder key = new StringBuilder();
                for (int i = 0; i < 10; i++)
                {
                    key.Append(hash[i].ToString("X2"));
                }
                return key.ToString();
            }
        }

        /// <summary>
        /// The MachineGuid of the Windows installation, read from the 64-bit view so that a
        /// 32-bit setup reads the same value. Empty when it is not there.
        /// </summary>
        private static string ReadMachineGuid()
        {
            try
            {
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey cryptography = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    object value = cryptography == null ? null : cryptography.GetValue("MachineGuid");
                    return value == null ? string.Empty : value.ToString();
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the machine GUID: {0}", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// The licence keys stored for this machine, matched on the machine code as
        /// Global.GetLicenseKey matches them. A database that can't be read gives none.
        /// </summary>
        private static List<string> ReadMachineLicenseKeys(string machineKey, string connectionString)
        {
            return ReadLicenseKeys("SELECT [LicenseKey] FROM [LicenseKeys] WHERE UPPER([MachineCode]) = UPPER(@MachineCode)", machineKey, connectionString);
        }

        private static List<string> ReadAllLicenseKeys(string connectionString)
        {
            return ReadLicenseKeys("SELECT [LicenseKey] FROM [LicenseKeys]", null, connectionString);
        }

        private static List<string> ReadLicenseKeys(string query, string machineKey, string connectionString)
        {
            List<string> keys = new List<string>();
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        if (machineKey != null)
                        {
                            command.Parameters.AddWithValue("@MachineCode", machineKey);
                        }
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                keys.Add(reader.IsDBNull(0) ? string.Empty : reader[0].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read license keys from the database: {0}", ex.Message);
            }
            SC_Trace.Write("License keys read: {0}", keys.Count);
            return keys;
        }
        #endregion
    }
}

using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// Encrypts the passwords the setup keeps in its variables, config files and the configuration
    /// database. The value stays readable by any server of the farm running this setup, so the key
    /// is derived from a fixed passphrase rather than bound to one machine or user.
    ///
    /// Format: Base64(IV | ciphertext | HMAC-SHA256(IV | ciphertext)), AES-256-CBC. The MAC makes
    /// Decrypt fail on anything that isn't its own output (a plain password, a value written by an
    /// older version), which is what callers rely on: they catch the failure and use the value as
    /// given. Callers wrap the password in the 8-character "PASSWORD" marker before encrypting and
    /// strip it after decrypting.
    /// </summary>
    public static class Encryption
    {
        #region Fields

        private const int IvLength = 16;
        private const int MacLength = 32;
        private const int Iterations = 10000;

        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("Setup.VariableStore.Salt.v1");
        private const string Passphrase = "Setup variable store: shared farm key v1";

        private static readonly object _keyLock = new object();
        private static byte[] _encryptionKey;
        private static byte[] _macKey;

        #endregion

        #region Encrypt / Decrypt

        /// <summary>
        /// Encrypts <paramref name="plainText"/>; every call uses a fresh IV, so equal passwords give
        /// different text. Null is treated as empty.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
            EnsureKeys();

            using (Aes aes = Aes.Create())
            {
                aes.Key = _encryptionKey;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.GenerateIV();

                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                }

                byte[] result = new byte[IvLength + cipher.Length + MacLength];
                Buffer.BlockCopy(aes.IV, 0, result, 0, IvLength);
                Buffer.BlockCopy(cipher, 0, result, IvLength, cipher.Length);
                byte[] mac = ComputeMac(result, IvLength + cipher.Length);
                Buffer.BlockCopy(mac, 0, result, IvLength + cipher.Length, MacLength);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// Decrypts text made by Encrypt. Throws CryptographicException for anything else, which
        /// is what callers catch to fall back to treating the value as plain text.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            if (cipherText == null)
            {
                throw new ArgumentNullException("cipherText");
            }

            byte[] data;
            try
            {
                data = Convert.FromBase64String(cipherText.Trim());
            }
            catch (FormatException)
            {
                throw new CryptographicException("The value is not an encrypted value.");
            }
            int cipherLength = data.Length - IvLength - MacLength;
            if (cipherLength <= 0 || cipherLength % IvLength != 0)
            {
                throw new CryptographicException("The value is not an encrypted value.");
            }

            EnsureKeys();
            byte[] expectedMac = ComputeMac(data, IvLength + cipherLength);
            // Compare every byte so the time taken doesn't tell how much of the MAC matched.
            int difference = 0;
            for (int i = 0; i < MacLength; i++)
            {
                difference |= expectedMac[i] ^ data[IvLength + cipherLength + i];
            }
            if (difference != 0)
            {
                throw new CryptographicException("The value is not an encrypted value.");
            }

            using (Aes aes = Aes.Create())
            {
                byte[] iv = new byte[IvLength];
                Buffer.BlockCopy(data, 0, iv, 0, IvLength);
                aes.Key = _encryptionKey;
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, IvLength, cipherLength);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        #endregion

        #region DecryptVariable

        /// <summary>
        /// Reads a variable the host server keeps encrypted in its Configuration table, decrypted by
        /// the database's own symmetric key. Returns an empty string when the database can't be
        /// reached or holds no such variable; the caller then keeps the value it has.
        /// </summary>
        public static string DecryptVariable(string variableToken, string hostServerConnectionString)
        {
            if (string.IsNullOrEmpty(variableToken) || string.IsNullOrEmpty(hostServerConnectionString))
            {
                return string.Empty;
            }

            const string script = "OPEN SYMMETRIC KEY [SCSSOKey] " +
                                  "DECRYPTION BY CERTIFICATE [SCHostServerCert]; " +
                                  "SELECT CONVERT(NVARCHAR(MAX), DecryptByKey(VariableValue)) AS 'Decrypted' " +
                                  "FROM Configuration " +
                                  "WHERE [VariableToken]=@VariableToken " +
                                  "CLOSE SYMMETRIC KEY SCSSOKey; ";
            try
            {
                using (SqlConnection connection = new SqlConnection(hostServerConnectionString))
                using (SqlCommand command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = script;
                    command.Parameters.AddWithValue("@VariableToken", variableToken);
                    object value = command.ExecuteScalar();
                    if (value == null || value == DBNull.Value)
                    {
                        return string.Empty;
                    }
                    // DecryptByKey pads with NULs when the column was written as VARCHAR.
                    return value.ToString().Trim('\0');
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not decrypt {0} from the database: {1}", variableToken, ex.Message);
                return string.Empty;
            }
        }

        #endregion

        #region Keys

        private static void EnsureKeys()
        {
            lock (_keyLock)
            {
                if (_encryptionKey != null)
                {
                    return;
                }
                using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Passphrase, Salt, Iterations))
                {
                    _encryptionKey = derive.GetBytes(32);
                    _macKey = derive.GetBytes(32);
                }
            }
        }

        private static byte[] ComputeMac(byte[] data, int count)
        {
            using (HMACSHA256 hmac = new HMACSHA256(_macKey))
            {
                return hmac.ComputeHash(data, 0, count);
            }
        }

        #endregion
    }
}

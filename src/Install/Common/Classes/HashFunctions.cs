using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// File hashes, compared with the hashes the product model records for files that users may
    /// have changed (PreservedHash): an equal hash means the file is still as shipped.
    /// </summary>
    public static class HashFunctions
    {
        /// <summary>
        /// SHA-256 of the file's content as upper-case hexadecimal (64 characters).
        /// </summary>
        public static string GetFileHash(string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(stream);
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}

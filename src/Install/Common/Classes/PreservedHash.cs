using System;
using System.Collections.Generic;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The hashes of a shipped file in each earlier version. A file on disk whose hash is one of
    /// them was never edited by the customer, so an upgrade may replace it without keeping the old
    /// one (Install.RestoreMailTemplate).
    /// </summary>
    public class PreservedHash
    {
        private readonly Dictionary<string, string> _hashDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public PreservedHash(string filename)
        {
            Filename = filename;
        }

        /// <summary>
        /// Path of the file relative to the install folder.
        /// </summary>
        public string Filename { get; private set; }

        /// <summary>
        /// Hash of the file (HashFunctions.GetFileHash) by version.
        /// </summary>
        public Dictionary<string, string> HashDictionary
        {
            get { return _hashDictionary; }
        }

        public void AddHash(string version, string hash)
        {
            _hashDictionary[version] = hash;
        }
    }
}

using System.IO;
using System.IO.Compression;
using System.Text;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Compresses long text (the database structure dump) before it is written, base64-encoded,
    /// into the trace.
    /// </summary>
    public class ZipString
    {
        /// <summary>
        /// The text as UTF-8, gzip-compressed; any gzip tool restores it.
        /// </summary>
        public static byte[] Zip(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return output.ToArray();
            }
        }
    }
}

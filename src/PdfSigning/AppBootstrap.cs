using System.IO;
using VELTARA.Config;

namespace PdfSigning
{
    internal static class AppBootstrap
    {
        /// <summary>
        /// Makes sure the user's working folder (signature profiles, log) exists.
        /// </summary>
        public static void Initialize()
        {
            Directory.CreateDirectory(CryptoConfig.WORKING_PATH);
        }
    }
}

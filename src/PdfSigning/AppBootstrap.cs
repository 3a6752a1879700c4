using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using VELTARA.Config;

namespace PdfSigning
{
    internal static class AppBootstrap
    {
        private const string MAIN_REGISTRY_ROOT = "SOFTWARE\\VELTARA";
        private const int EVALUATION_DAYS = 30;

        /// <summary>
        /// Makes sure the user's working folder (signature profiles, log) exists.
        /// </summary>
        public static void Initialize()
        {
            Directory.CreateDirectory(CryptoConfig.WORKING_PATH);
        }

        /// <summary>
        /// Reads the program's resources from its main (culture-neutral) resources.
        /// </summary>
        public static void SetDefaultResource()
        {
            Resources2.Culture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Shows dates and numbers of the window in Vietnamese.
        /// </summary>
        public static void LocalizationControl()
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(StringTable.ReadString(19365));
        }

        /// <summary>
        /// The evaluation period starts at the first use, recorded under the product's registry root; once it has
        /// passed (or the record is unreadable or lies in the future), every running process of this program ends.
        /// </summary>
        public static void CheckEvalutedAndKillAllProcess()
        {
            DateTime now = DateTime.Now;
            using (var root = new XRegistry(MAIN_REGISTRY_ROOT))
            {
                object firstUse = root.Read("FirstUse");
                if (firstUse == null)
                {
                    firstUse = now.ToString("o", CultureInfo.InvariantCulture);
                    root.Write("FirstUse", firstUse);
                }

                if (DateTime.TryParseExact(firstUse as string, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime start)
                    && start <= now && (now - start).TotalDays <= EVALUATION_DAYS)
                {
                    return;
                }
            }

            Process current = Process.GetCurrentProcess();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id != current.Id)
                {
                    process.Kill();
                }
            }

            current.Kill();
        }
    }
}

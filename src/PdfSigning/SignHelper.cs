/*
 * Shared helpers: display strings read from StringTable, a blocking file download, error logging
 * to a file whose path is built from the application data folder, and an unawaited notification
 * request. The static string fields are filled when SignHelper is first initialized, and that in
 * turn makes StringTable load its data. LogError relies on BuildExceptionReport for the log text
 * and swallows every exception of its own. SendNotification passes its own failures to LogError.
 */
using ObsaNor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Diagnostics;

namespace PdfSigning
{
    internal class SignHelper
    {
        public SignHelper()
        {
        }

        /// <summary>
        /// Each string is read by its byte offset into StringTable's decoded data during type
        /// initialization. An offset past the end of that data surfaces as a
        /// TypeInitializationException on the first use of SignHelper.
        /// </summary>
        public static string ProductName = StringTable.ReadString(4738);

        public static string AppTitle = StringTable.ReadString(2879);

        public static string SignPdfTitle = StringTable.ReadString(4755);

        public static string ProductFullName = StringTable.ReadString(4774);

        /// <summary>
        /// Blocks on the download by reading Result, so network errors surface wrapped in an
        /// AggregateException. FileMode.Create overwrites any existing file at filePath.
        /// </summary>
        public static void DownloadFile(string url, string filePath, string mediaType = null)
        {
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                // The Accept header is added only when a media type is given; otherwise no Accept
                // value is set here.
                if (!string.IsNullOrEmpty(mediaType))
                {
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(mediaType));
                }

                using (var streamTask = httpClient.GetStreamAsync(url))
                {
                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        streamTask.Result.CopyTo(fileStream);
                    }
                }
            }
        }

        public static void LogError(Exception exception, bool append = true)
        {
            try
            {
                // The path is formatted from a StringTable template, with the application data
                // folder as its only argument.
                string logPath = string.Format(StringTable.ReadString(4404), Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                DirectoryInfo directory = new DirectoryInfo(Path.GetDirectoryName(logPath));
                if (!directory.Exists)
                {
                    directory.Create();
                }

                // Re-reads the directory state because the earlier DirectoryInfo cached Exists
                // before Create ran. Logging proceeds only if the directory is now present.
                directory = new DirectoryInfo(Path.GetDirectoryName(logPath));
                if (directory.Exists)
                {
                    // The template receives a newline, the local time and the exception report, in
                    // that order.
                    var message = string.Format(StringTable.ReadString(4455), Environment.NewLine, DateTime.Now.ToString(), BuildExceptionReport(exception));
                    // Passing append as false replaces the whole log with this single entry.
                    if (append)
                    {
                        File.AppendAllText(logPath, message);
                    }
                    else
                    {
                        File.WriteAllText(logPath, message);
                    }
                }
            }
            catch
            {
            }
        }

        #region private methods
        /// <summary>
        /// Returns null for a null exception. Otherwise it builds sections, each headed by a
        /// StringTable string: the full exception text, every Data entry as key = value, then the
        /// stack trace, source, target site and base exception, each one only when present.
        /// </summary>
        private static string BuildExceptionReport(Exception exception)
        {
            string report = null;
            if (exception != null)
            {
                StringBuilder stringBuilder = new StringBuilder();
                try
                {
                    stringBuilder.Append(StringTable.ReadString(4524)).Append(Environment.NewLine).Append(exception.ToString()).Append(Environment.NewLine);
                    if (exception.Data != null)
                    {
                        System.Collections.IDictionaryEnumerator enumerator = exception.Data.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                var entry = enumerator.Entry;
                                stringBuilder.Append(StringTable.ReadString(4545)).Append(entry.Key).Append(" = ").Append(entry.Value).Append(Environment.NewLine);
                            }
                        }
                        finally
                        {
                            (enumerator as IDisposable)?.Dispose();
                        }
                    }

                    if (exception.StackTrace != null)
                    {
                        stringBuilder.Append(StringTable.ReadString(4558)).Append(Environment.NewLine).Append(exception.StackTrace.ToString()).Append(Environment.NewLine);
                    }

                    if (exception.Source != null)
                    {
                        stringBuilder.Append(StringTable.ReadString(4581)).Append(Environment.NewLine).Append(exception.Source).Append(Environment.NewLine);
                    }

                    if (exception.TargetSite != null)
                    {
                        stringBuilder.Append(StringTable.ReadString(4596)).Append(Environment.NewLine).Append(exception.TargetSite.ToString()).Append(Environment.NewLine);
                    }

                    if (exception.GetBaseException() != null)
                    {
                        stringBuilder.Append(StringTable.ReadString(4619)).Append(Environment.NewLine).Append(exception.GetBaseException());
                    }

                    report = stringBuilder.ToString();
                }
                finally
                {
                    // Clearing happens after ToString has copied the text, so the returned report
                    // is unaffected.
                    stringBuilder.Clear();
                }
            }

            return report;
        }
        #endregion

        public static void SendNotification(string message)
        {
            try
            {
                // The address is built from two StringTable entries, with the message as the
                // second format argument.
                string address = string.Format(StringTable.ReadString(4648), StringTable.ReadString(4663), message);
                using (WebClient webClient = new WebClient())
                {
                    // Starts the request without waiting for it. Only failures thrown while
                    // starting it, such as a malformed URI, reach the catch and the log.
                    webClient.DownloadStringAsync(new Uri(address));
                }
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }
    }
}

using System;
using System.IO;
using System.Text;

namespace ElveZa
{
    /// <summary>
    /// The LCC's log: one text file that the service, the server and the device objects append to.
    /// Every line carries InstrCom.LCCLogPrefix, the time and the source that wrote it.
    /// </summary>
    public static class LCCLogging
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// Full path of the log file: LCC.log in the system's temporary folder (TMPDIR or /tmp under
        /// Mono, %TEMP% on Windows), a place every LCC program can write.
        /// </summary>
        public static string LogFile
        {
            get { return Path.Combine(Path.GetTempPath(), "LCC.log"); }
        }

        /// <summary>
        /// Marks the start of a program's log with its process and domain.
        /// </summary>
        public static void initializeLog()
        {
            LogMessage(string.Format("Log started by {0} (process {1})", AppDomain.CurrentDomain.FriendlyName,
                System.Diagnostics.Process.GetCurrentProcess().Id), "LCCLogging");
        }

        public static void LogMessage(string message)
        {
            LogMessage(message, string.Empty);
        }

        public static void LogMessage(string message, string source)
        {
            string line = string.Format("{0}{1:yyyy-MM-dd HH:mm:ss.fff} [{2}] {3}{4}", InstrCom.LCCLogPrefix, DateTime.Now, source, message, Environment.NewLine);
            try
            {
                lock (logLock)
                {
                    // Other LCC processes append to the same file, so it is shared for writing.
                    using (FileStream fs = new FileStream(LogFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(line);
                        fs.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (IOException)
            {
                // Logging never stops the caller.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        public static void LogException(Exception e, string source)
        {
            LogMessage(string.Format("EXCEPTION {0}: {1}{2}{3}", e.GetType().FullName, e.Message, Environment.NewLine, e.StackTrace), source);
        }
    }
}

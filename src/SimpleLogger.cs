using System;
using System.IO;

namespace BelraFen
{
    /// <summary>
    /// Appends each message, with date and time, to BelraFen.log in the temp folder.
    /// </summary>
    public static class SimpleLogger
    {
        public static readonly string logFile = Path.Combine(Path.GetTempPath(), "BelraFen.log");

        public static void LogMessage(string message)
        {
            lock (logFile)
            {
                File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}

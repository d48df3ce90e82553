// Stand-in for the maker's HongJuZi.Log: a daily log file under ./log beside the program.
using System;
using System.IO;

namespace HongJuZi.Log
{
    public static class HLog
    {
        private static readonly object fileLock = new object();

        private static string LogDir
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"); }
        }

        public static void write(string message)
        {
            lock (fileLock)
            {
                Directory.CreateDirectory(LogDir);
                File.AppendAllText(Path.Combine(LogDir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                    DateTime.Now.ToString("HH:mm:ss.fff ") + message + Environment.NewLine);
            }
        }

        public static void cleanLogFiles(int days)
        {
            if (!Directory.Exists(LogDir))
            {
                return;
            }
            foreach (FileInfo file in new DirectoryInfo(LogDir).GetFiles("*.log"))
            {
                if (file.LastWriteTime < DateTime.Now.AddDays(-days))
                {
                    file.Delete();
                }
            }
        }
    }
}

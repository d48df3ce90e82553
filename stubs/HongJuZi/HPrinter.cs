// Stand-in for the maker's HongJuZi.FileSystem printer helper: the state of an installed system printer.
using System.Drawing.Printing;

namespace HongJuZi.FileSystem
{
    public static class HPrinter
    {
        public enum PrinterStatus : short
        {
            NORMAL = 0,
            PRINT_RUNNING = 1,
            STATUS_ERROR = 2,
            STATUS_WARNING = 3,
            OFFLINE = 4,
            Error = STATUS_ERROR,
            Offline = OFFLINE
        }

        public static readonly string[] StatusMap = { "正常", "打印中", "出错", "警告", "脱机" };

        public static PrinterStatus GetStatus(string printerName)
        {
            foreach (string installed in PrinterSettings.InstalledPrinters)
            {
                if (installed == printerName)
                {
                    return PrinterStatus.NORMAL;
                }
            }
            return PrinterStatus.OFFLINE;
        }
    }
}

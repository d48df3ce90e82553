// Stand-in for the maker's parallel-port printer helper: writes each row's text field (the part before the
// first '|', or the whole row) as a line to the port's device path (a file here).
using System;
using System.IO;
using System.Text;

namespace HongJuZi.FileSystem
{
    public class HJZLPTPrinter
    {
        private readonly string portName;

        public HJZLPTPrinter(string portName)
        {
            this.portName = portName;
        }

        public string PrintLine(string text)
        {
            try
            {
                using (FileStream port = new FileStream(portName, FileMode.Append, FileAccess.Write))
                {
                    byte[] bytes = Encoding.GetEncoding("GB2312").GetBytes(text.Split('|')[0] + "\r\n");
                    port.Write(bytes, 0, bytes.Length);
                }
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}

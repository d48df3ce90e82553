// Stand-in for the maker's HongJuZi.Utils: machine code, URL and string helpers, image scaling.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace HongJuZi.Utils
{
    public static class HMachineCode
    {
        /// <summary>
        /// A code derived from this machine's own identifiers: the same on every run.
        /// </summary>
        public static string GetMachineCodeString()
        {
            string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + id));
            return BitConverter.ToString(hash, 0, 8).Replace("-", "");
        }
    }

    public static class HUrlHelper
    {
        /// <summary>
        /// The host of a URL, with its port when it names one.
        /// </summary>
        public static string GetDomain(string url)
        {
            return new Uri(url).Authority;
        }
    }

    public static class HString
    {
        public static string UrlEncode(string str)
        {
            return HttpUtility.UrlEncode(str, Encoding.UTF8);
        }
    }

    public static class HImage
    {
        public static void ZoomAuto(Stream source, string outFile, double width, double height, string text, string mark)
        {
            using (source)
            using (Image image = Image.FromStream(source))
            using (Bitmap zoom = new Bitmap((int)width, (int)height))
            using (Graphics g = Graphics.FromImage(zoom))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.Clear(Color.White);
                g.DrawImage(image, 0, 0, (int)width, (int)height);
                zoom.Save(outFile, ImageFormat.Png);
            }
        }
    }
}

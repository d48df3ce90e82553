// Stand-in for the maker's HongJuZi.FileSystem file helper.
using System.IO;
using System.Text;

namespace HongJuZi.FileSystem
{
    public static class HFile
    {
        public static string read(string path, Encoding encoding)
        {
            return File.ReadAllText(path, encoding);
        }

        public static void write(string content, string path)
        {
            File.WriteAllText(path, content);
        }
    }
}

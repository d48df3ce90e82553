/*
 * A label printer driven through its maker's native library (LabelPrinter.dll). init() opens the
 * named printer, sets the label size and gap in mm and clears the buffer; the print* calls add
 * text, a barcode or a QR code at dot positions; printEnd prints one label and close() lets the
 * printer go. A call the library refuses throws IOException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace BelleRel.lib
{
    class VALSABEXLabelPrinter
    {
        private const string LIB = "LabelPrinter.dll";

        [DllImport(LIB, CharSet = CharSet.Ansi)]
        private static extern int lp_open(string name);
        [DllImport(LIB)]
        private static extern int lp_setup(int width, int height, int gap);
        [DllImport(LIB)]
        private static extern int lp_clear();
        [DllImport(LIB, CharSet = CharSet.Ansi)]
        private static extern int lp_text(int x, int y, int size, string text);
        [DllImport(LIB, CharSet = CharSet.Ansi)]
        private static extern int lp_barcode(int x, int y, int height, int readable, string content);
        [DllImport(LIB, CharSet = CharSet.Ansi)]
        private static extern int lp_qrcode(int x, int y, string content);
        [DllImport(LIB)]
        private static extern int lp_print(int copies);
        [DllImport(LIB)]
        private static extern int lp_close();

        private string _name;
        private int _width = 60;
        private int _height = 40;
        private int _gap = 2;

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        public int Width
        {
            get { return this._width; }
            set { this._width = value; }
        }

        public int Height
        {
            get { return this._height; }
            set { this._height = value; }
        }

        public int Gap
        {
            get { return this._gap; }
            set { this._gap = value; }
        }

        public void init()
        {
            if (lp_open(this._name ?? "") != 0)
            {
                throw new IOException("标签打印机" + this._name + "打开失败");
            }
            check(lp_setup(this._width, this._height, this._gap), "设置纸张");
            check(lp_clear(), "清除缓存");
        }

        /// <summary>
        /// Adds one text row and returns the height it takes, which is its size.
        /// </summary>
        public int printLine(string text, int x, int y, int size)
        {
            check(lp_text(x, y, size, text ?? ""), "打印文字");
            return size;
        }

        public void printBarcode(string content, string x, string y, string height, string readable)
        {
            check(lp_barcode(int.Parse(x), int.Parse(y), int.Parse(height), "1".Equals(readable) ? 1 : 0, content ?? ""), "打印条码");
        }

        public void printQrcode(string content, string x, string y)
        {
            check(lp_qrcode(int.Parse(x), int.Parse(y), content ?? ""), "打印二维码");
        }

        public void printEnd()
        {
            check(lp_print(1), "打印标签");
        }

        public void close()
        {
            lp_close();
        }

        private void check(int result, string what)
        {
            if (result != 0)
            {
                throw new IOException("标签打印机" + this._name + what + "失败，代码：" + result);
            }
        }
    }
}

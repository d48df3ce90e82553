/*
 * An ESC/POS receipt printer on a serial port. init() opens the port (8N1 at Rate) and resets
 * the printer with ESC @; Write prints one row's text field as GB2312 plus LF; printImage prints a bitmap
 * as a GS v 0 raster image. Callers never close the port, so one open SerialPort per port name
 * is kept and reused by the next printer object on the same port.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace BelleRel.lib
{
    class VALSABEXComPrinter
    {
        private static readonly Dictionary<string, SerialPort> _openPorts = new Dictionary<string, SerialPort>();
        private static readonly object _lock = new object();

        private string _portName;
        private int _rate = 9600;
        private SerialPort _port;

        public string PortName
        {
            get { return this._portName; }
            set { this._portName = value; }
        }

        public int Rate
        {
            get { return this._rate; }
            set { this._rate = value; }
        }

        /// <summary>
        /// Opens the port, or takes the one already open under this name, and sends ESC @.
        /// Throws IOException when the port can't be opened.
        /// </summary>
        public void init()
        {
            if (string.IsNullOrEmpty(this._portName))
            {
                throw new IOException("串口打印机没有设置端口");
            }
            int rate = this._rate > 0 ? this._rate : 9600;
            lock (_lock)
            {
                SerialPort port;
                if (_openPorts.TryGetValue(this._portName, out port) && !port.IsOpen)
                {
                    port.Dispose();
                    _openPorts.Remove(this._portName);
                    port = null;
                }
                if (port == null)
                {
                    port = new SerialPort(this._portName, rate, Parity.None, 8, StopBits.One);
                    port.WriteTimeout = 5000;
                    try
                    {
                        port.Open();
                    }
                    catch (Exception e)
                    {
                        port.Dispose();
                        throw new IOException("串口" + this._portName + "打开失败：" + e.Message, e);
                    }
                    _openPorts[this._portName] = port;
                }
                else if (port.BaudRate != rate)
                {
                    port.BaudRate = rate;
                }
                this._port = port;
            }
            this.send(new byte[] { 0x1B, 0x40 });
        }

        /// <summary>
        /// Prints one row's text field (the part before the first '|', or the whole row): its GB2312 bytes, then LF.
        /// </summary>
        public void Write(string text)
        {
            byte[] bytes = Encoding.GetEncoding("GB2312").GetBytes((text ?? "").Split('|')[0]);
            byte[] line = new byte[bytes.Length + 1];
            Buffer.BlockCopy(bytes, 0, line, 0, bytes.Length);
            line[bytes.Length] = 0x0A;
            this.send(line);
        }

        /// <summary>
        /// Prints the bitmap as GS v 0 (normal size), one bit per pixel, dark pixels black, then LF.
        /// </summary>
        public void printImage(Bitmap bitmap)
        {
            int w = bitmap.Width;
            int h = bitmap.Height;
            int rowBytes = (w + 7) / 8;
            byte[] data = new byte[8 + rowBytes * h + 1];
            data[0] = 0x1D;
            data[1] = 0x76;
            data[2] = 0x30;
            data[3] = 0x00;
            data[4] = (byte)(rowBytes & 0xFF);
            data[5] = (byte)(rowBytes >> 8);
            data[6] = (byte)(h & 0xFF);
            data[7] = (byte)(h >> 8);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    int lum = (c.R * 299 + c.G * 587 + c.B * 114) / 1000;
                    if (c.A >= 128 && lum < 128)
                    {
                        data[8 + y * rowBytes + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
            }
            data[data.Length - 1] = 0x0A;
            this.send(data);
        }

        private void send(byte[] bytes)
        {
            if (this._port == null)
            {
                throw new InvalidOperationException("串口打印机没有初始化");
            }
            lock (this._port)
            {
                this._port.Write(bytes, 0, bytes.Length);
            }
        }
    }
}

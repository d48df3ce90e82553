/*
 * Sends one print task, whose Content holds JSON for a page description, to a printer along one of
 * four paths: the Windows spooler through PrintDocument, a label printer, an LPT printer object
 * opened on a port name, or a COM printer object. Every path first deserializes the task content.
 * The label, LPT and COM paths raise the doing event before sending and the finish event after. On
 * the spooler path, Printing applies settings and page size, then Print drives pd_PrintPage, which
 * raises the doing event, and EndPrint, which raises the finish event. A task must be set before
 * any path runs, because each one reads its printer name and content.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Management;
using Newtonsoft.Json;
using System.IO;
using BelleRel.poco;
using Gma.QrCodeNet.Encoding;
using System.Web;
using System.Web.UI.WebControls;
using BelleRel.lib;
using System.Drawing.Text;

using HongJuZi.Exceptions;
using HongJuZi.FileSystem;
using System.IO.Ports;

namespace BelleRel.lib
{
    class VALSABEXPrintDocument
    {
        /// <summary>
        /// Multiplier that turns inches into PaperSize units, e.g. 60 mm * 0.0393701 * 100 gives
        /// about 236.
        /// </summary>
        private float _dpi = 100;       //纸张尺寸单位：百分之一英寸
        private PrintDocument _document;
        private string _filePath;
        private VALSABEXPrinterTask _task;
        private VALSABEXDrawCaiDan _valsabexDrawCaiDanHandler = null;
        private VALSABEXPrintPageByText _curPrintPageGuest;
        private string _defaultPrinter;
        private Graphics _srcTargetG = null;
        private Rectangle _targetRect = new Rectangle(0, 0, 0, 0);
        private const float MM_TO_INCH = 0.0393701f;
        private HPrinter.PrinterStatus CurPrinterStatus;
        public event UpdateTaskFinishEventHandler PrintFinishEvent;
        public event UpdateTaskErrorEventHandler PrintErrorEvent;
        public event UpdateTaskDoingEventHandler PrintDoingEvent;

        public VALSABEXPrintDocument()
        {
            this._task = null;
            this._filePath = null;
            this._srcTargetG = null;
            // The drawing handler is built once with null source graphics and an empty rectangle;
            // pd_PrintPage gives it the real graphics and rectangle for each page.
            this._valsabexDrawCaiDanHandler = new VALSABEXDrawCaiDan(this._srcTargetG, null, this._targetRect, BufferedGraphicsManager.Current);
            _targetRect = new Rectangle(0, 0, 0, 0);
            this._document = new PrintDocument();
            // PrintPage draws the stored page, and EndPrint reports completion, so both handlers
            // need the state that Printing sets up first.
            this._document.PrintPage += new PrintPageEventHandler(pd_PrintPage);
            this._document.EndPrint += new PrintEventHandler(printerProcessExit);
            this._defaultPrinter = this._document.DefaultPageSettings.PrinterSettings.PrinterName;
        }


        public VALSABEXPrintDocument(string filePath, Graphics g) : this()
        {
            this._filePath = filePath;
        }

        /// <summary>
        /// A null task fails at the QRFile assignment, before any graphics are stored.
        /// </summary>
        public VALSABEXPrintDocument(Graphics srcTargetG,VALSABEXPrinterTask task):this()
        {
            this._task = task;
            this._task.QRFile = "";
            this._srcTargetG = srcTargetG;
        }

        /// <summary>
        /// Label printer types give the width and height in millimetres and are converted, e.g. 40
        /// x 30 mm gives (int)157.48 = 157 by (int)118.11 = 118; other types are used unchanged.
        /// The page, width and rectangle stored here are what pd_PrintPage later draws with.
        /// </summary>
        private void InitPrintPageSize(VALSABEXPrintPageByText printPage)
        {
            int w = printPage.PageWidth;
            int h = printPage.PageHeight;
            int printerType = printPage.PrinterType;
            if (printerType == (int)PrinterPrintType.LABEL_V1 || printerType == (int)PrinterPrintType.LABEL_V2 || printerType == (int)PrinterPrintType.LABEL_V3 || printerType == (int)PrinterPrintType.LABEL_V4)
            {
                w = (int)(w * MM_TO_INCH * _dpi);
                h = (int)(h * MM_TO_INCH * _dpi);
            }
            
            this._document.DefaultPageSettings.PaperSize = new PaperSize(printPage.Title, w, h);
            this._document.DefaultPageSettings.PaperSize.Width = w;
            this._valsabexDrawCaiDanHandler.PageWidth = w;
            this._valsabexDrawCaiDanHandler.StartX = printPage.StartX;
            this._curPrintPageGuest = printPage;
            // pd_PrintPage passes this rectangle to the handler as the drawing target.
            this._targetRect = new Rectangle(0,0,w,h);
            printPage.PrinterName = this._task.PrinterName;
        }



        /// <summary>
        /// Margins are zero at the sides and 5 at the top and bottom. The task Number is narrowed
        /// to short for the copy count.
        /// </summary>
        private void DoPrintDocumentSetting(string printerName)
        {
            this._document.PrinterSettings.PrinterName = printerName;
            this._document.PrinterSettings.Copies = (short)this._task.Number;
            this._document.DefaultPageSettings.Margins.Left = 0;
            this._document.DefaultPageSettings.Margins.Top = 5;
            this._document.DefaultPageSettings.Margins.Right = 0;
            this._document.DefaultPageSettings.Margins.Bottom = 5;
            // Content must deserialize into a page object, because InitPrintPageSize reads its
            // size, type and start X.
            VALSABEXPrintPageByText curPrintPageGuest = JsonConvert.DeserializeObject<VALSABEXPrintPageByText>(this._task.Content);
            this.InitPrintPageSize(curPrintPageGuest);
        }

        /// <summary>
        /// Forwards to the drawing handler; PrintingByCom also reads it to find an image to print.
        /// </summary>
        public string QRFile
        {
            get { return this._valsabexDrawCaiDanHandler.QRFile; }
            set { this._valsabexDrawCaiDanHandler.QRFile = value; }
        }

        public float PaddingRight
        {
            get { return this._valsabexDrawCaiDanHandler.PaddingRight; }
            set { this._valsabexDrawCaiDanHandler.PaddingRight = value; }
        }

        /// <summary>
        /// Only an Offline or Error status stops the job, by throwing with the printer name in the
        /// message; any other status goes on to print.
        /// </summary>
        public void Printing()
        {
            this.CurPrinterStatus = HongJuZi.FileSystem.HPrinter.GetStatus(this._task.PrinterName);
            if (HPrinter.PrinterStatus.Offline == this.CurPrinterStatus || HPrinter.PrinterStatus.Error == this.CurPrinterStatus)
            {
                throw new HVerifyException(this._task.PrinterName + "没有连接上，请确认打印机可用！");
            }
            this.DoPrintDocumentSetting(this._task.PrinterName);
            this._document.Print();
        }



        /// <summary>
        /// Raises the doing event, prints every content line through a label printer built from the
        /// printer's width, height and gap, closes it, then raises the finish event. An exception
        /// from a layout method skips close and the finish event.
        /// </summary>
        public void PrintingByLabel(VALSABEXPrinter printer)
        {
            if (this.PrintDoingEvent != null)
            {
                this.PrintDoingEvent(this._task);
            }

            VALSABEXPrintPageByText curPrintPageGuest = JsonConvert.DeserializeObject<VALSABEXPrintPageByText>(this._task.Content);
            curPrintPageGuest.PrinterName = this._task.PrinterName;

            VALSABEXLabelPrinter printerPort = new VALSABEXLabelPrinter();
            printerPort.Name = this._task.PrinterName;
            printerPort.Width = printer.Width;
            printerPort.Height = printer.Height;
            printerPort.Gap = printer.Gap;
            printerPort.init();

            // Calling Equals on the literal lets a null Style fall through to the default layout.
            if ("1".Equals(printer.Style))
            {
                PrintLabelForStyle1(curPrintPageGuest, printerPort);
            }else
            {
                PrintLabelForDefaultStyle(curPrintPageGuest, printerPort);
            }
            printerPort.close();

            if (this.PrintFinishEvent != null)
            {
                this.PrintFinishEvent(this._task);
            }
        }

        /// <summary>
        /// Each content line is split on '|': part 0 is the value, part 2 the size (12 if missing),
        /// part 4 the kind. Text is raised to at least size 24, with y moved by 2 plus the height
        /// printLine returns. Barcodes take 5 above and 45 below, and QR codes take 50. A
        /// non-numeric size makes int.Parse throw, and an unknown kind prints nothing and leaves y
        /// unchanged.
        /// </summary>
        private static void PrintLabelForDefaultStyle(VALSABEXPrintPageByText printPage, VALSABEXLabelPrinter labelPrinter)
        {
            int x = 10;
            int y = 10;
            foreach (string temp in printPage.Content)
            {
                string[] items = temp.Split(new char[] { '|' });
                int size = items.Length >= 3 ? int.Parse(items[2]) : 12;
                // The length test short-circuits, so items[4] is read only when there are five or
                // more parts.
                if (items.Length < 5 || items[4].Equals("text"))
                {
                    y += 2;
                    size = size < 24 ? 24 : size;
                    int height = labelPrinter.printLine(items[0], x, y, size);
                    y += height;
                }
                else if ("barcode".Equals(items[4]))
                {
                    y += 5;
                    labelPrinter.printBarcode(items[0], x.ToString(), y.ToString(), "40", "0");
                    y += 45;
                }
                else if ("qrcode".Equals(items[4]))
                {
                    labelPrinter.printQrcode(items[0], x.ToString(), y.ToString());
                    y += 50;
                }
            }
            labelPrinter.printEnd();
        }

        /// <summary>
        /// Every row advances y by its size, at least 24, whatever its kind. For example, sizes 24
        /// and 30 place rows at y 10 and 34, and the next row at 64. Barcodes here are 130 high and
        /// pass "1" instead of "0".
        /// </summary>
        private static void PrintLabelForStyle1(VALSABEXPrintPageByText printPage, VALSABEXLabelPrinter labelPrinter)
        {
            int x = 10;
            int y = 10;
            foreach (string temp in printPage.Content)
            {
                string[] items = temp.Split(new char[] { '|' });
                int size = items.Length >= 3 ? int.Parse(items[2]) : 24;
                size = size < 24 ? 24 : size;
                if (items.Length < 5 || items[4].Equals("text"))
                {
                    labelPrinter.printLine(items[0], x, y, size);
                }
                else if ("barcode".Equals(items[4]))
                {
                    labelPrinter.printBarcode(items[0], x.ToString(), y.ToString(),"130","1");
                }
                else if ("qrcode".Equals(items[4]))
                {
                    labelPrinter.printQrcode(items[0], x.ToString(), y.ToString());
                }
                // The step also applies to unknown kinds, which leave an empty row.
                y += size;
            }
            labelPrinter.printEnd();
        }

        /// <summary>
        /// Each content line is sent separately; the first result other than "OK" throws with that
        /// result as the message, skipping the remaining lines and the finish event.
        /// </summary>
        public void PrintingByLPT(VALSABEXPrinter printer)
        {
            if (this.PrintDoingEvent != null)
            {
                this.PrintDoingEvent(this._task);
            }

            VALSABEXPrintPageByText curPrintPageGuest = JsonConvert.DeserializeObject<VALSABEXPrintPageByText>(this._task.Content);
            curPrintPageGuest.PrinterName = this._task.PrinterName;
            HJZLPTPrinter lptPrinter = new HJZLPTPrinter(printer.ComName);
            foreach (string temp in curPrintPageGuest.Content)
            {
                string result = lptPrinter.PrintLine(temp);
                if (!"OK".Equals(result))
                {
                    throw new VALSABEXPrintException(false, result);
                }
            }
            if (this.PrintFinishEvent != null)
            {
                this.PrintFinishEvent(this._task);
            }
        }

        public void PrintingByCom(VALSABEXPrinter printer)
        {
            if (this.PrintDoingEvent != null)
            {
                this.PrintDoingEvent(this._task);
            }

            VALSABEXPrintPageByText curPrintPageGuest = JsonConvert.DeserializeObject<VALSABEXPrintPageByText>(this._task.Content);
            curPrintPageGuest.PrinterName = this._task.PrinterName;
            VALSABEXComPrinter comPrinter = new VALSABEXComPrinter();
            comPrinter.PortName = printer.ComName;
            comPrinter.Rate = printer.Rate;
            comPrinter.init();
            foreach (string temp in curPrintPageGuest.Content)
            {
                comPrinter.Write(temp);
            }
            // A null QRFile also skips this block, because File.Exists returns false for null.
            if (!"".Equals(QRFile) && System.IO.File.Exists(QRFile))
            {
                // The bitmap is disposed after printing, which releases the file that FromFile
                // holds open.
                Bitmap bitmap = (Bitmap)Bitmap.FromFile(QRFile);
                comPrinter.printImage(bitmap);
                bitmap.Dispose();
            }
            if (this.PrintFinishEvent != null)
            {
                this.PrintFinishEvent(this._task);
            }
        }

        /// <summary>
        /// Reads _srcTargetG and _targetRect at print time, so values set after construction still
        /// take effect.
        /// </summary>
        void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            this._valsabexDrawCaiDanHandler.SrcTarget = this._srcTargetG;
            this._valsabexDrawCaiDanHandler.TargetGrahpics = e.Graphics;
            this._valsabexDrawCaiDanHandler.TargetRect = this._targetRect;
            this._valsabexDrawCaiDanHandler.BufferCurrent = BufferedGraphicsManager.Current;
            this._valsabexDrawCaiDanHandler.DoPrinting(_curPrintPageGuest);
            if (this.PrintDoingEvent != null)
            {
                this.PrintDoingEvent(this._task);
            }
            // Each copy prints one page; extra copies come from the Copies setting.
            e.HasMorePages = false;
        }

        void printerProcessExit(object sender, EventArgs e)
        {
            if (this.PrintFinishEvent != null)
            {
                this.PrintFinishEvent(this._task);
            }
        }

        /// <summary>
        /// Queries WMI for installed printers and calls SetDefaultPrinter on the first one whose
        /// name matches without regard to case. Returns 1 if a match was found and 0 otherwise.
        /// </summary>
        protected int SetDefaultPrinter(string PrinterName)
        {
            int result = 0;

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer");

            foreach (ManagementObject printer in searcher.Get())
            {

                if (string.Compare(printer["Name"].ToString(), PrinterName, true) == 0)
                {

                    printer.InvokeMethod("SetDefaultPrinter", null);

                    result = 1;

                    break;

                }

            }
            return result;
        }

        public Graphics SrcTargetG
        {
            get { return this._srcTargetG; }
            set { this._srcTargetG = value; }
        }

        public VALSABEXPrinterTask PrintTask
        {
            get { return this._task; }
            set { this._task = value; }
        }
    }

    /// <summary>
    /// TaskId is set only by the constructor that takes an id, which also fixes the message to
    /// "Done"; the other constructors leave it 0.
    /// </summary>
    class VALSABEXPrintException : VALSABEXException
    {
        public int TaskId;

        public VALSABEXPrintException(bool rs) : base(rs)
        {
        }

        public VALSABEXPrintException(bool rs, string message) : base(rs, message)
        {
        }

        public VALSABEXPrintException(bool rs, int id) : base(rs, "Done")
        {
            TaskId = id;
        }
    }
}

/*
 * A ticket page: its size and layout values and its rows (text|font|size|bold|kind|centre).
 */
namespace BelleRel.poco
{
    class VALSABEXPrintPageByText
    {
        public string Title { get; set; }
        /// <summary>
        /// PrintPreview makes its bitmap PageWidth by PageHeight pixels, so both must be above zero
        /// to preview.
        /// </summary>
        public int PageWidth { get; set; }
        public int PageHeight { get; set; }
        public int PrinterType { get; set; }
        public string PrinterName { get; set; }
        public float StartX { get; set; }
        public float PointY { get; set; }
        public float SubY { get; set; }
        public float LineHeight { get; set; }
        public int HasQr { get; set; }
        public double QrWidth { get; set; }
        public double QrHeight { get; set; }
        /// <summary>
        /// Each entry is one row whose fields are separated by '|'. VALSABEXComPrinter.Write prints
        /// only the first field, or the whole entry when it has no '|'.
        /// </summary>
        public string[] Content { get; set; }
        public string[] Footer { get; set; }
    }
}

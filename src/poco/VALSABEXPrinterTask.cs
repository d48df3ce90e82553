/*
 * One print task: what to print (Content, a VALSABEXPrintPageByText as JSON) and on which printer.
 */
namespace BelleRel.poco
{
    public class VALSABEXPrinterTask
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ZhuoHao { get; set; }
        public string PrintTypeName { get; set; }
        public int Number { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
        public int PrinterId { get; set; }
        public string PrinterName { get; set; }
        public string OrderName { get; set; }
        /// <summary>
        /// PrintPreview hands this to the drawer as its PaddingRight before drawing.
        /// </summary>
        public float PaddingRight { get; set; }
        /// <summary>
        /// PrintPreview parses this as JSON, so null or malformed text makes the preview throw.
        /// </summary>
        public string Content { get; set; }
        public string QRFile { get; set; }

        /// <summary>
        /// The copy is shallow. Every property is a number or an immutable string, so setting a
        /// property on the copy leaves the original unchanged.
        /// </summary>
        public VALSABEXPrinterTask Clone()
        {
            return (VALSABEXPrinterTask)this.MemberwiseClone();
        }
    }
}

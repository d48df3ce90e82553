/*
 * A printer of the shop: its kind (Type), where it is reached and, for a label printer, the label size.
 */
namespace BelleRel.poco
{
    class VALSABEXPrinter
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string PrinterName { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
        public int Type { get; set; }
        public string ComName { get; set; }
        public int Rate { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Gap { get; set; }
        public string Style { get; set; }
    }
}

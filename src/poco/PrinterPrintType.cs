/*
 * The kinds of printer that are not reached through the system's print queue; any other Type is a system printer.
 */
namespace BelleRel.poco
{
    enum PrinterPrintType
    {
        LAN = 5,
        LPT = 6,
        LABEL_V1 = 7,
        LABEL_V2 = 8,
        LABEL_V3 = 9,
        LABEL_V4 = 10
    }
}

/*
 * Declares callback signatures that receive a print task; the error signature also carries a
 * message and a printer status.
 */
using BelleRel.poco;
using HongJuZi.FileSystem;

namespace BelleRel.lib
{
 public delegate void UpdateTaskFinishEventHandler(VALSABEXPrinterTask task);

 public delegate void UpdateTaskDoingEventHandler(VALSABEXPrinterTask task);

 public delegate void UpdateTaskErrorEventHandler(VALSABEXPrinterTask task,string message, HPrinter.PrinterStatus status);
}

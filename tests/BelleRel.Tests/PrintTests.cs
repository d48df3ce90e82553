/*
 * Drives the shop form's printing path for each kind of printer: the system printer, a serial
 * port, an LPT port and label printers. It checks both what each device received and how success
 * and failure are recorded. Each test opens a Shop and runs tasks through ExecPrinting or the
 * print timer. It then reads the device output, the finish list, the status column, the errIds
 * string and, after a network tick, the server's task flags. Failed tasks are gathered in errIds
 * and never reach the finish list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BelleRel.poco;
using Xunit;

namespace BelleRel.Tests
{
    public class PrintTests
    {
        private const string PdfDir = "/root/PDF";

        /// <summary>
        /// Looks a task up by id in the form's own task list; First throws when the id is absent,
        /// so callers must use ids the server seeded.
        /// </summary>
        private static VALSABEXPrinterTask Task(Shop shop, int id)
        {
            return shop.Get<List<VALSABEXPrinterTask>>("ShopPrinterTaskList").First(t => t.Id == id);
        }

        private static void SetPrinter(Shop shop, int id, string property, object value)
        {
            // ShopPrinterList is keyed by printer id and the property is set by reflection, so the
            // name must match a public property exactly and the value must fit its type, as with
            // the int passed for Type.
            object printer = shop.Get<IDictionary>("ShopPrinterList")[id];
            printer.GetType().GetProperty(property).SetValue(printer, value);
        }

        /// <summary>The bytes a stand-in device gets from now on, once they stop growing.</summary>
        public static Func<byte[]> Watch(string file)
        {
            // The length is taken when Watch is called, so it must be called before the print
            // starts; only bytes written after that point are returned.
            long start = File.Exists(file) ? new FileInfo(file).Length : 0;
            return () =>
            {
                long last = -1;
                // The loop ends once two reads 100 ms apart give the same length and that length
                // has moved past the start, or after 50 passes, about five seconds.
                for (int i = 0; i < 50 && (last != new FileInfo(file).Length || last == start); i++)
                {
                    last = new FileInfo(file).Length;
                    Thread.Sleep(100);
                }
                return File.ReadAllBytes(file).Skip((int)start).ToArray();
            };
        }

        private static string Gb(byte[] bytes)
        {
            // Device output is GB2312, so the bytes are decoded with that code page before Chinese
            // item rows are searched.
            return Encoding.GetEncoding("GB2312").GetString(bytes);
        }

        private static string Status(Shop shop, int id)
        {
            // Rows are matched on their first column, the task id; the sixth column holds the
            // task's status text.
            return shop.List("PrinterTaskList").Items.Cast<System.Windows.Forms.ListViewItem>().First(i => i.Text == id.ToString()).SubItems[5].Text;
        }

        private static void SendStatus(Shop shop)
        {
            // Runs the form's network timer handler directly; the server's Done and Errored flags
            // are only checked after this tick.
            shop.Call("TimerNetwork_Tick", null, EventArgs.Empty);
        }

        [Fact]
        public void TheTimerPrintsAWaitingTaskOnTheSystemPrinterAndReportsItDone()
        {
            using (Shop shop = new Shop())
            {
                // Counted before the tick, because the PDF appears in the folder some time after
                // the print call returns.
                int pdfs = Directory.GetFiles(PdfDir).Length;
                shop.Call("PrinterTaskTimer_Tick", null, EventArgs.Empty);
                Assert.Equal(new[] { "1" }, shop.Ids("PrintTaskFinishList"));
                Assert.DoesNotContain("1", shop.Ids("PrinterTaskList"));
                SendStatus(shop);
                Assert.True(shop.Server.Tasks.First(t => t.Id == 1).Done);
                // Waits up to 150 × 100 ms, about 15 seconds, for one new file.
                for (int i = 0; i < 150 && Directory.GetFiles(PdfDir).Length == pdfs; i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(pdfs + 1, Directory.GetFiles(PdfDir).Length);

                // A label page's size is in mm; the paper's is in hundredths of an inch.
                Task(shop, 4).PrinterId = 1;
                Task(shop, 4).PrinterName = "PDF";
                shop.Form.ExecPrinting(Task(shop, 4));
                // The form's _document object holds the PrintDocument in a field of the same name,
                // hence the two lookups.
                System.Drawing.Printing.PaperSize paper = Shop.Field<System.Drawing.Printing.PrintDocument>(shop.Get<object>("_document"), "_document").DefaultPageSettings.PaperSize;
                // Task 4's label is 60 mm by 40 mm, as its SIZE line shows elsewhere: 60 / 25.4 ×
                // 100 = 236.2 and 40 / 25.4 × 100 = 157.5, kept as whole hundredths.
                Assert.Equal(new[] { 236, 157 }, new[] { paper.Width, paper.Height });
            }
        }

        [Fact]
        public void AMissingOrOfflinePrinterFailsItsTask()
        {
            using (Shop shop = new Shop())
            {
                shop.Form.ExecPrinting(Task(shop, 6));
                // Rows list the newest id first, so Items[0] is task 6.
                Assert.Equal("打印机找不到", shop.List("PrinterTaskList").Items[0].SubItems[5].Text);

                SetPrinter(shop, 1, "PrinterName", "NotInstalled");
                Task(shop, 1).PrinterName = "NotInstalled";
                shop.Form.ExecPrinting(Task(shop, 1));
                // Each failure appends a comma and its id in order, so task 6 then task 1 gives
                // ",6,1", even though their status texts differ.
                Assert.Equal(",6,1", shop.Get<string>("errIds"));
                Assert.Equal("打印出错", Status(shop, 1));

                Assert.Empty(shop.Ids("PrintTaskFinishList"));
                SendStatus(shop);
                Assert.True(shop.Server.Tasks.First(t => t.Id == 6).Errored);
                Assert.True(shop.Server.Tasks.First(t => t.Id == 1).Errored);
            }
        }

        [Fact]
        public void ASerialPrinterGetsTheRowsAndTheShopQrImage()
        {
            using (Shop shop = new Shop())
            {
                Func<byte[]> sent = Watch("/tmp/serial-printer.bin");
                shop.Form.ExecPrinting(Task(shop, 2));
                byte[] bytes = sent();
                Assert.Equal(new byte[] { 0x1B, 0x40 }, bytes.Take(2));
                // ASCII decoding yields one char per byte, so the index found is also a byte
                // offset that Take can use; everything before the image marker is decoded as rows.
                int image = Encoding.ASCII.GetString(bytes).IndexOf("\u001dv0");
                Assert.True(image > 0);
                string rows = Gb(bytes.Take(image).ToArray());
                Assert.Contains("宫保鸡丁 1份 38.00\n", rows);
                Assert.Contains("QR--.1001.1\n", rows);
                Assert.DoesNotContain("|", rows);
                Assert.Equal(new[] { "2" }, shop.Ids("PrintTaskFinishList"));

                // A port path under a directory that doesn't exist can't be opened, so task 3 must
                // end in errIds with the error status.
                SetPrinter(shop, 2, "ComName", "/tmp/no-such-dir/tty");
                SetPrinter(shop, 3, "Type", 5);
                SetPrinter(shop, 3, "ComName", "/tmp/no-such-dir/tty");
                shop.Form.ExecPrinting(Task(shop, 3));
                Assert.Equal(",3", shop.Get<string>("errIds"));
                Assert.Equal("打印出错", Status(shop, 3));
            }
        }
    
        [Fact]
        public void AnLptPrinterGetsTheRowsAndAPortErrorFailsTheTask()
        {
            using (Shop shop = new Shop())
            {
                Func<byte[]> sent = Watch("/tmp/lpt1");
                shop.Form.ExecPrinting(Task(shop, 3));
                string lpt = Gb(sent());
                // LPT rows end in "\r\n", unlike the serial rows' "\n".
                Assert.Contains("鱼香肉丝 1份 32.50\r\n", lpt);
                Assert.DoesNotContain("|", lpt);
                Assert.Equal(new[] { "3" }, shop.Ids("PrintTaskFinishList"));

                // Task 1 is moved onto printer 3 after that printer's port is made unreachable;
                // the failure leaves the finish list holding only task 3.
                SetPrinter(shop, 3, "ComName", "/tmp/no-such-dir/lpt1");
                Task(shop, 1).PrinterId = 3;
                shop.Form.ExecPrinting(Task(shop, 1));
                Assert.Equal(",1", shop.Get<string>("errIds"));
                Assert.Equal("打印出错", Status(shop, 1));
                Assert.Equal(new[] { "3" }, shop.Ids("PrintTaskFinishList"));
            }
        }

        [Fact]
        public void LabelPrintersGetTextBarcodeAndQrInBothStyles()
        {
            using (Shop shop = new Shop())
            {
                // Deleting first means ReadAllText sees only this run's output; File.Delete does
                // nothing when a file is absent.
                File.Delete("label-LabelA.txt");
                File.Delete("label-LabelB.txt");
                shop.Form.ExecPrinting(Task(shop, 4));
                shop.Form.ExecPrinting(Task(shop, 5));
                // Each label printer writes to label-<name>.txt in the working directory; LabelA's
                // output carries style 1 and LabelB's style 0, which place the same shop name at y
                // 10 and y 12.
                string style1 = File.ReadAllText("label-LabelA.txt");
                string style0 = File.ReadAllText("label-LabelB.txt");
                Assert.Contains("SIZE 60 mm,40 mm", style1);
                Assert.Contains("TEXT 10,10,24,\"示例餐厅\"", style1);
                Assert.Contains("BARCODE 10,82,128,130,1,\"202405010001\"", style1);
                Assert.Contains("QRCODE 10,106,\"http://shop.example/1001/order/QR--.1001.1\"", style1);
                Assert.Contains("TEXT 10,12,24,\"示例餐厅\"", style0);
                Assert.Contains("BARCODE 10,93,128,40,0,\"202405010002\"", style0);
                Assert.Contains("PRINT 1", style0);
                Assert.Equal(new[] { "4", "5" }, shop.Ids("PrintTaskFinishList"));

                // A printer name inside a missing directory makes its label file impossible to
                // create, so task 1 fails.
                SetPrinter(shop, 4, "PrinterName", "no-such-dir/LabelC");
                Task(shop, 1).PrinterId = 4;
                Task(shop, 1).PrinterName = "no-such-dir/LabelC";
                shop.Form.ExecPrinting(Task(shop, 1));
                Assert.Equal(",1", shop.Get<string>("errIds"));
                Assert.Equal("打印出错", Status(shop, 1));
            }
        }
    }
}

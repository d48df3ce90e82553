/*
 * Checks what the main window shows once a shop loads, the update prompt for an older version, and
 * that a wrong key leaves the window empty.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BelleRel.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowLoadsTheShopWithItsTabsStatusBarAndTrayIcon()
        {
            using (Shop shop = new Shop())
            {
                TabControl tabs = shop.Get<TabControl>("tabControl1");
                Assert.Equal(new[] { "当前打印机任务列表", "本次打印完成任务", "可用打印机列表" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.True(shop.Get<NotifyIcon>("MinIcon").Visible);
                Assert.Equal("示例餐厅感谢您的使用！", shop.Get<ToolStripStatusLabel>("CurShopName").Text);
                Assert.Equal("正常", shop.Get<ToolStripStatusLabel>("NetWorkStatus").Text);
                // Task rows list the newest id first; printers not installed on this machine, such
                // as PDF, stay out of the local printer list.
                Assert.Equal(new[] { "6", "5", "4", "3", "2", "1" }, shop.Ids("PrinterTaskList"));
                Assert.Equal(5, shop.List("PrinterList").Items.Count);
                Assert.Contains("Kitchen", shop.List("LocalPrinterList").Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.DoesNotContain("PDF", shop.List("LocalPrinterList").Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.True(File.Exists("shop-wxqr.jpg"));
                Assert.Empty(Dialogs.Seen);
                // Printers that aren't installed here are reported offline (4) to the server.
                Assert.Equal(new[] { 0, 4, 4, 4, 4 }, shop.Server.Printers.Select(p => p.Status));
            }
        }

        [Fact]
        public void AnOlderVersionAsksToUpdateAndAWrongKeyLoadsNothing()
        {
            // The seed changes the server's NeedUpdate from 1 to 0, and that answer is what makes
            // Show raise the update prompt; Cancel is queued so the prompt returns.
            using (Shop shop = new Shop(load: false, seed: s => s.Replace("\"NeedUpdate\": 1", "\"NeedUpdate\": 0")))
            {
                Dialogs.Answer(DialogResult.Cancel);
                shop.Form.Show();
                Assert.Contains("有新版本5.0.0，请立即下载使用！", Dialogs.All());
            }
            using (Shop shop = new Shop(key: "wrong-key"))
            {
                // A wrong key leaves _mainData null, so the status bar's text carries no shop name
                // in front.
                Assert.Null(shop.Get<object>("_mainData"));
                Assert.Equal("感谢您的使用！", shop.Get<ToolStripStatusLabel>("CurShopName").Text);
                Assert.Empty(shop.Ids("PrinterTaskList"));
            }
        }
    }
}

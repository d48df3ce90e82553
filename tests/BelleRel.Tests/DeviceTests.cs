using System;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using HongJuZi.FileSystem;
using Xunit;

namespace BelleRel.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// Sets every row's check box from the predicate, so a row it rejects is unchecked rather
        /// than left as it was.
        /// </summary>
        private static void Items(ListView list, Func<ListViewItem, bool> check)
        {
            foreach (ListViewItem item in list.Items)
            {
                item.Checked = check(item);
            }
        }

        /// <summary>
        /// The first-column text of each row, top row first.
        /// </summary>
        private static string[] Texts(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void PrintersTabAddsAndDeletesAnInstalledPrinter()
        {
            using (Shop shop = new Shop())
            {
                ListView local = shop.List("LocalPrinterList"), added = shop.List("PrinterList");
                // After the refresh, the installed-printer list must hold Kitchen alone.
                shop.Call("BtnRefreshUsePrinterList_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "Kitchen" }, Texts(local));
                Items(local, i => true);
                // Adding moves every checked row out of the installed list and onto the end of the
                // added list, and the server must then hold Kitchen with id 6.
                shop.Call("BtnAddNewPrinter_Click", null, EventArgs.Empty);
                Assert.Empty(local.Items);
                Assert.Equal("Kitchen", Texts(added).Last());
                Assert.Equal(6, shop.Server.Printers.Single(p => p.PrinterName == "Kitchen").Id);

                shop.Call("BtnRefreshAddedPrinterList_Click", null, EventArgs.Empty);
                // After a reload from the server the added list holds 6 rows, so Kitchen is one of
                // them.
                Assert.Equal(6, added.Items.Count);
                // SubItems[1] holds the printer name, so only Kitchen's row is checked for
                // deletion.
                Items(added, i => i.SubItems[1].Text == "Kitchen");
                shop.Call("BtnDeletePrinter_Click", null, EventArgs.Empty);
                Assert.Equal(5, added.Items.Count);
                // Deleting drops the row from the added list and from the server and puts the
                // printer back among the installed ones.
                Assert.Equal(new[] { "Kitchen" }, Texts(local));
                Assert.DoesNotContain(shop.Server.Printers, p => p.PrinterName == "Kitchen");

                // With nothing checked, adding only shows a prompt.
                Items(local, i => false);
                shop.Call("BtnAddNewPrinter_Click", null, EventArgs.Empty);
                Assert.Contains("请选择需要添加的新打印机！", Dialogs.All());
            }
        }

        /// <summary>
        /// Feeds each character to the form's listener as a WM_CHAR (0x102) message, the way a
        /// scanner's key presses would reach the message filter. The carriage return ends a code.
        /// </summary>
        private static void Type(Shop shop, string keys)
        {
            IMessageFilter listener = shop.Get<IMessageFilter>("listener");
            foreach (char key in keys)
            {
                Message m = Message.Create(shop.Form.Handle, 0x102, (IntPtr)key, IntPtr.Zero);
                listener.PreFilterMessage(ref m);
            }
        }

        [Fact]
        public void AScannedOrderCodeIsVerifiedOnceThenRefused()
        {
            using (Shop shop = new Shop())
            {
                SoundPlayer player = shop.Get<SoundPlayer>("_player");
                // The code for order 1 must verify it on the server and load the success sound.
                Type(shop, "QR--.1001.1\r");
                Assert.True(shop.Server.Orders.Single(o => o.Id == 1).Verified);
                Assert.Equal("./sound/hexiao-ok.wav", player.SoundLocation);

                // The same code again is refused, the server's last log entry says the order is
                // already verified, and the fail sound is loaded.
                Type(shop, "QR--.1001.1\r");
                Assert.Equal("./sound/hexiao-fail.wav", player.SoundLocation);
                Assert.Contains("该订单已核销", shop.Server.Log.Last());

                // Text that is not an order code must make no server request, so the log count
                // stays the same.
                int calls = shop.Server.Log.Count;
                Type(shop, "hello\r");
                Assert.Equal(calls, shop.Server.Log.Count);
            }
        }

        [Fact]
        public void TheCashDrawerOpensBySerialPortOrByTcp()
        {
            using (Shop shop = new Shop())
            {
                // With an empty drawer port, the click only brings up a message box.
                HConfigHelper.update("VALSABEX_QIAN_XIANG_PORT", "");
                shop.Call("btnOpenQianXiang_Click", null, EventArgs.Empty);
                Assert.Contains("钱箱端口还没有设置", Dialogs.All());

                Func<byte[]> serial = PrintTests.Watch("/tmp/serial-drawer.bin");
                // A port with an empty IP takes the serial path. The expected bytes are an ESC p
                // drawer pulse with 60 as its fourth byte, against 128 over TCP below.
                HConfigHelper.update("VALSABEX_QIAN_XIANG_PORT", "/tmp/ttyDrawer");
                HConfigHelper.update("VALSABEX_QIAN_XIANG_IP", "");
                shop.Call("btnOpenQianXiang_Click", null, EventArgs.Empty);
                Assert.Equal(new byte[] { 27, (byte)'p', 0, 60, 255 }, serial());

                Func<byte[]> tcp = PrintTests.Watch("/tmp/drawer-tcp.bin");
                // A port number together with an IP sends the pulse over TCP.
                HConfigHelper.update("VALSABEX_QIAN_XIANG_PORT", "9100");
                HConfigHelper.update("VALSABEX_QIAN_XIANG_IP", "127.0.0.1");
                shop.Call("btnOpenQianXiang_Click", null, EventArgs.Empty);
                Assert.Equal(new byte[] { 27, 112, 0, 128, 255 }, tcp());
                // Both keys are emptied again because the shared configuration would carry them
                // into later tests.
                HConfigHelper.update("VALSABEX_QIAN_XIANG_PORT", "");
                HConfigHelper.update("VALSABEX_QIAN_XIANG_IP", "");
            }
        }

        [Fact]
        public void TheSoundButtonStopsAndResumesSounds()
        {
            using (Shop shop = new Shop())
            {
                SoundPlayer player = shop.Get<SoundPlayer>("_player");
                // One click turns sounds off, and the button then offers to turn them on.
                // PlayFinishSound must then leave the player's location empty.
                shop.Call("BtnSound_Click", null, EventArgs.Empty);
                Assert.Equal("打开声音提示", shop.Get<Button>("BtnSound").Text);
                shop.Call("PlayFinishSound");
                Assert.Equal("", player.SoundLocation);

                // A second click turns sounds back on, and the finish sound is then loaded.
                shop.Call("BtnSound_Click", null, EventArgs.Empty);
                Assert.Equal("关闭声音提示", shop.Get<Button>("BtnSound").Text);
                shop.Call("PlayFinishSound");
                Assert.Equal("./sound/finish.wav", player.SoundLocation);
            }
        }
    }
}

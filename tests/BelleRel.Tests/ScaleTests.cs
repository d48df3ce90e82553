/*
 * Exercises the scale settings dialog opened from the main form's menu: saving the scale's address
 * and data format, sending a category's goods to the scale, posting the scale's records to the
 * server and clearing the settings. Each test sets the dialog's AppDir through the OnForm hook and
 * clicks its buttons by handler name. It then checks the config keys, the files under AppDir, the
 * rows the server received and the messages in Dialogs.Seen, in order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using HongJuZi.FileSystem;
using Xunit;

namespace BelleRel.Tests
{
    public class ScaleTests
    {
        // BelleRel.exe's base directory ends with '/'; the test host's doesn't.
        private static readonly string AppDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";

        /// <summary>Opens 电子称设置 from the menu and does <paramref name="work"/> in the dialog.</summary>
        private static void InScaleDialog(Shop shop, Action<Form> work)
        {
            // The hook is installed before the menu click so it is in place when that click brings
            // up the dialog; AppDir is overwritten before any work so every file the dialog reads
            // or writes lies under the test's directory.
            Dialogs.OnForm = f =>
            {
                Shop.Set(f, "AppDir", AppDir);
                work(f);
            };
            shop.Call("DHChenSetting_Click", null, EventArgs.Empty);
        }

        private static void Click(Form dialog, string button)
        {
            Shop.Invoke(dialog, button + "_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void SaveWritesTheIniFilesAndDownloadSendsTheCategorysPluToTheScale()
        {
            using (Shop shop = new Shop())
            {
                // Deleted first so the StartsWith check at the end reads only this run's send
                // line.
                File.Delete("dhsend.log");
                string[] categories = null;
                InScaleDialog(shop, f =>
                {
                    categories = Shop.Field<ComboBox>(f, "catLIst").Items.Cast<string>().ToArray();
                    Shop.Field<TextBox>(f, "ip").Text = "127.0.0.1";
                    // Index 2 is stored as type "3", and that 3 is the version in dhpluversion.ini
                    // and the suffix of both goods file names.
                    Shop.Field<ComboBox>(f, "type").SelectedIndex = 2;
                    Click(f, "btnSave");
                    Shop.Field<ComboBox>(f, "catLIst").Text = "热菜";
                    Click(f, "btnDownload");
                });
                Assert.Equal(new[] { "全部分类", "凉菜", "热菜", "饮品" }, categories);
                Assert.Equal("3", HConfigHelper.Read("VALSABEX_CHEN_TYPE"));
                Assert.Equal("大华TMA07数据格式", HConfigHelper.Read("VALSABEX_CHEN_TYPE_STR"));
                string plu = AppDomain.CurrentDomain.BaseDirectory.Split(':')[0] + ":\\ddx-plu-127.0.0.1-3.txt";
                Assert.Equal("[DH]\nIP=127.0.0.1\n", File.ReadAllText(AppDir + "dhip.ini"));
                Assert.Equal("[DH]\nVersion=3\n", File.ReadAllText(AppDir + "dhpluversion.ini"));
                Assert.Equal("[DH]\nPath=" + plu + "\n", File.ReadAllText(AppDir + "dhplupathname.ini"));
                Assert.Equal(new[] { "保存成功！", "下发成功" }, Dialogs.Seen);
                string text = File.ReadAllText(plu, Encoding.GetEncoding("GB2312"));
                Assert.Contains("宫保鸡丁", text);
                // Only the chosen category's goods are written: one item name must appear and
                // another must not.
                Assert.DoesNotContain("拍黄瓜", text);
                // A copy with the same GB2312 text is kept in AppDir's plu folder.
                Assert.Equal(text, File.ReadAllText(AppDir + "plu\\127.0.0.1-3.txt", Encoding.GetEncoding("GB2312")));
                Assert.StartsWith("SEND ip=127.0.0.1 format=3 file=" + plu, File.ReadAllText("dhsend.log"));
            }
        }

        [Fact]
        public void DownloadWarnsOfNoFormatNoGoodsARefusalAndALibraryError()
        {
            using (Shop shop = new Shop())
            {
                // A stored type of "0" makes the first download click stop at the format check.
                HConfigHelper.update("VALSABEX_CHEN_IP", "127.0.0.1");
                HConfigHelper.update("VALSABEX_CHEN_TYPE", "0");
                InScaleDialog(shop, f =>
                {
                    // The four clicks each stop at a different check, so Seen must hold exactly
                    // four messages in this order.
                    Click(f, "btnDownload");
                    Shop.Field<ComboBox>(f, "type").SelectedIndex = 0;
                    Click(f, "btnDownload");
                    // The ini files are written and v is set to "1" here so that the third click
                    // fails only on the category that has no goods.
                    Shop.Invoke(f, "NewDHConfigIniFiles", "127.0.0.1");
                    Shop.Set(f, "v", "1");
                    Shop.Field<ComboBox>(f, "catLIst").Text = "没有的分类";
                    Click(f, "btnDownload");
                    // Removing dhip.ini makes the fourth click fail on the missing config files,
                    // even with every category chosen.
                    File.Delete(AppDir + "dhip.ini");
                    Shop.Field<ComboBox>(f, "catLIst").Text = "全部分类";
                    Click(f, "btnDownload");
                });
                Assert.Equal(new[] {
                    "请选择数据格式！",
                    "下载失败，原因：未知的数据格式",
                    "没有可下载的商品请确认！",
                    "下载失败，原因：配置文件缺失（dhip.ini、dhpluversion.ini 或 dhplupathname.ini）" }, Dialogs.Seen);
            }
        }

        [Fact]
        public void UploadPostsTheScalesRecordsInBatchesOfFifty()
        {
            using (Shop shop = new Shop())
            {
                File.WriteAllText(AppDir + "record.txt", string.Concat(Enumerable.Range(1, 120).Select(i => i + " 2.50 0.5" + i + "\n")));
                InScaleDialog(shop, f => Click(f, "btnGetData"));
                Assert.Equal(120, shop.Server.ChenRows.Count);
                Assert.Equal("1;2.50;0.51", shop.Server.ChenRows[0]);
                // 120 records in batches of 50 make three posts: 50, 50 and 20.
                Assert.Equal(3, shop.Server.Log.Count(l => l.StartsWith("/goods/postchendata")));
                Assert.Equal(new[] { "回收成功！" }, Dialogs.Seen);

                File.Delete(AppDir + "record.txt");
                // With record.txt gone, the latest message must be a failure.
                InScaleDialog(shop, f => Click(f, "btnGetData"));
                Assert.StartsWith("回收失败", Dialogs.Seen.Last());
            }
        }

        [Fact]
        public void ClearingEmptiesTheScaleSettingsAndDeletesTheQrCache()
        {
            using (Shop shop = new Shop())
            {
                HConfigHelper.update("VALSABEX_CHEN_IP", "127.0.0.1");
                shop.Call("btnCleanChenData_Click", null, EventArgs.Empty);
                Assert.Equal("", HConfigHelper.Read("VALSABEX_CHEN_IP"));
                Assert.Equal("", HConfigHelper.Read("VALSABEX_CHEN_TYPE_STR"));

                // Printing a task creates shop-wxqr.jpg-300x300.png next to shop-wxqr.jpg, so the
                // clean handler has both files to remove.
                shop.Form.ExecPrinting(shop.Get<System.Collections.Generic.List<BelleRel.poco.VALSABEXPrinterTask>>("ShopPrinterTaskList")[0]);
                Assert.True(File.Exists("shop-wxqr.jpg-300x300.png"));
                shop.Call("tsmBtnClean_Click", null, EventArgs.Empty);
                Assert.False(File.Exists("shop-wxqr.jpg"));
                Assert.False(File.Exists("shop-wxqr.jpg-300x300.png"));
                Assert.Equal(new[] { "清空成功！", "清除成功！" }, Dialogs.Seen);
            }
        }
    }
}

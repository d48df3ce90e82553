/*
 * Covers the settings dialog that takes the server host and key: a first start with no key opens
 * it, and a save with a blank field is refused. Fill types both values and invokes the save
 * handler directly.
 */
using System.Windows.Forms;
using HongJuZi.FileSystem;
using Xunit;

namespace BelleRel.Tests
{
    public class SettingsTests
    {
        private static void Fill(Form dialog, string host, string key)
        {
            Shop.Field<TextBox>(dialog, "serverHost").Text = host;
            Shop.Field<TextBox>(dialog, "appSecret").Text = key;
            Shop.Invoke(dialog, "btnSave_Click", null, System.EventArgs.Empty);
        }

        [Fact]
        public void FirstStartAsksForTheKeySavesItAndLoadsTheShop()
        {
            using (Shop shop = new Shop(load: false, key: ""))
            {
                string host = HConfigHelper.Read("VALSABEX_SERVER_HOST");
                // The host already in config is typed back unchanged, so only the key is new when
                // the dialog saves.
                Dialogs.OnForm = f => Fill(f, host, Shop.Key);
                shop.Form.Show();
                Assert.Equal(Shop.Key, HConfigHelper.Read("VALSABEX_APPSECRET"));
                // Shop.Key must be "demo-shop-key", since the config read has to equal it and the
                // saved file holds that value.
                Assert.Contains("<add key=\"VALSABEX_APPSECRET\" value=\"demo-shop-key\" />", System.IO.File.ReadAllText(System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
                Assert.Equal("示例餐厅感谢您的使用！", shop.Get<ToolStripStatusLabel>("CurShopName").Text);
                Assert.Equal(6, shop.List("PrinterTaskList").Items.Count);
            }
        }

        [Fact]
        public void AnEmptyFieldIsRefusedAndNothingIsRaised()
        {
            Dialogs.Answer(DialogResult.OK);
            HConfigHelper.update("VALSABEX_APPSECRET", "kept");
            SystemSetting dialog = new SystemSetting("http://127.0.0.1:1/", "kept");
            bool raised = false;
            dialog.myEvent += (key, host) => raised = true;
            // A key of a single space counts as empty: no event is raised and the stored key stays
            // "kept".
            Fill(dialog, "http://127.0.0.1:1/", " ");
            Assert.False(raised);
            Assert.Equal("kept", HConfigHelper.Read("VALSABEX_APPSECRET"));
            Assert.Contains("不能为空", Dialogs.All());
        }
    }
}

/*
 * System settings window: the cloud server's address and the shop's key. Saving writes both to the
 * app config and raises myEvent (key, host) so the main window reloads the shop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HongJuZi.FileSystem;

namespace BelleRel
{
    public class SystemSetting : Form
    {
        /// <summary>
        /// Raised with the key first and the host second, the reverse of the constructor's argument
        /// order.
        /// </summary>
        public event UpdateEventHandler myEvent;

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private TextBox serverHost;
        private Label label2;
        private TextBox appSecret;
        private Button btnSave;
        private Button btnClose;

        /// <summary>
        /// The two boxes are filled as given. Nothing is checked until Save is pressed.
        /// </summary>
        public SystemSetting(string serverDomain, string appSecret)
        {
            InitializeComponent();

            this.serverHost.Text = serverDomain;
            this.appSecret.Text = appSecret;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Trimming first means a value made only of spaces counts as empty, and saved values
            // carry no outer spaces.
            string host = serverHost.Text.Trim();
            string key = appSecret.Text.Trim();

            // On failure nothing is written, no event is raised and the window stays open for
            // correction.
            if ("".Equals(host) || "".Equals(key))
            {
                MessageBox.Show("服务器地址和店铺秘钥都不能为空！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            // Both keys are updated in memory and then written in one Save call. With no
            // subscriber to myEvent, the values are only saved.
            HConfigHelper.update("VALSABEX_SERVER_HOST", host);
            HConfigHelper.update("VALSABEX_APPSECRET", key);
            HConfigHelper.Save();

            if (this.myEvent != null)
            {
                this.myEvent(key, host);
            }

            Close();
        }

        /// <summary>
        /// Cancel closes without writing anything, even if the boxes were edited.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.serverHost = new TextBox();
            this.label2 = new Label();
            this.appSecret = new TextBox();
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "服务器地址：";
            // 
            // serverHost
            // 
            this.serverHost.Location = new Point(14, 33);
            this.serverHost.Name = "serverHost";
            this.serverHost.Size = new Size(360, 21);
            this.serverHost.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 66);
            this.label2.Name = "label2";
            this.label2.Text = "店铺秘钥：";
            // 
            // appSecret
            // 
            this.appSecret.Location = new Point(14, 84);
            this.appSecret.Name = "appSecret";
            this.appSecret.Size = new Size(360, 21);
            this.appSecret.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(188, 122);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(90, 30);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "保存设置";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(284, 122);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(90, 30);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "取消";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // SystemSetting
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(388, 166);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.serverHost);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.appSecret);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SystemSetting";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "系统设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

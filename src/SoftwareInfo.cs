/*
 * About window: the program's name and the version it is given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelleRel
{
    public class SoftwareInfo : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelName;
        private Label labelVersion;
        private Button btnClose;

        /// <summary>
        /// Only the version text comes from the caller. The program name is fixed in
        /// InitializeComponent.
        /// </summary>
        public SoftwareInfo(string version)
        {
            InitializeComponent();

            this.labelVersion.Text = "版本：" + version;
        }

        /// <summary>
        /// Enter also lands here, because btnClose is the form's AcceptButton.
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
            this.labelName = new Label();
            this.labelVersion = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.labelName.Location = new Point(20, 20);
            this.labelName.Name = "labelName";
            this.labelName.Text = "点单星云打印系统";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new Point(22, 56);
            this.labelVersion.Name = "labelVersion";
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(196, 86);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(80, 28);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "确定";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // SoftwareInfo
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(290, 126);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SoftwareInfo";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "关于点单星";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

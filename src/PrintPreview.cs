/*
 * Preview window: draws a task's ticket with VALSABEXDrawCaiDan, as printing does, into an image the
 * window shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelleRel.lib;
using BelleRel.poco;
using Newtonsoft.Json;

namespace BelleRel
{
    /// <summary>
    /// Shows the page at full pixel size: the PictureBox is AutoSize, so it grows to the bitmap,
    /// and the AutoScroll panel scrolls when the page is larger than the 420x640 client area.
    /// </summary>
    public class PrintPreview : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private PictureBox ticket;

        /// <summary>
        /// The page comes from task.Content, so Content that is null or not JSON for a
        /// VALSABEXPrintPageByText makes this constructor throw. A PageWidth or PageHeight of 0
        /// also throws, from the Bitmap constructor.
        /// </summary>
        public PrintPreview(VALSABEXPrinterTask task, string qrFile)
        {
            InitializeComponent();

            VALSABEXPrintPageByText page = JsonConvert.DeserializeObject<VALSABEXPrintPageByText>(task.Content);
            Bitmap image = new Bitmap(page.PageWidth, page.PageHeight);
            // Only the Graphics is disposed here. The bitmap must stay alive because the
            // PictureBox goes on showing it.
            using (Graphics g = Graphics.FromImage(image))
            {
                VALSABEXDrawCaiDan drawer = new VALSABEXDrawCaiDan(g, g, new Rectangle(0, 0, page.PageWidth, page.PageHeight), BufferedGraphicsManager.Current);
                drawer.QRFile = qrFile;
                drawer.PaddingRight = task.PaddingRight;
                drawer.DoPrinting(page);
            }
            this.ticket.Image = image;
            this.Text = "预览打印 - " + task.ZhuoHao + " " + task.PrintTypeName;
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
            this.panel1 = new Panel();
            this.ticket = new PictureBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = Color.Gray;
            this.panel1.Controls.Add(this.ticket);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Name = "panel1";
            // 
            // ticket
            // 
            this.ticket.Location = new Point(10, 10);
            this.ticket.Name = "ticket";
            this.ticket.SizeMode = PictureBoxSizeMode.AutoSize;
            // 
            // PrintPreview
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(420, 640);
            this.Controls.Add(this.panel1);
            this.Name = "PrintPreview";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "预览打印";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

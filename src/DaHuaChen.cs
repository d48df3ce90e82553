/*
 * Settings window for an electronic price scale: it keeps the scale's IP, port, port name and data
 * format in the app config, and rewrites three scale .ini files from .tpl templates. On load it
 * reads the saved values and asks the server for the goods categories. Download fetches a PLU list
 * for the chosen category and format, writes it to two text files and triggers the send to the
 * scale. Upload reads record.txt, splits it into rows and posts them to the server in batches. The
 * fields AppDir, disk and v are set on load and save, and every file path and request depends on
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BelleRel.lib;
using BelleRel.poco;
using HongJuZi.Exceptions;
using HongJuZi.FileSystem;
using HongJuZi.Log;
using HongJuZi.Net;
using HongJuZi.Utils;
using Newtonsoft.Json;

namespace BelleRel
{
    public class DaHuaChen : Form
    {
        private string ServerDomain;

        private string BaseQuery;

        private string AppDir;

        /// <summary>
        /// Data format code as a string, 1 greater than the format combo's index. It is filled in
        /// as {v} in the templates, used in the PLU file names and sent as the plu query value.
        /// </summary>
        private string v;

        /// <summary>
        /// Drive prefix with colon, used for the PLU copy at the drive root; "d:" only until Load
        /// replaces it.
        /// </summary>
        private string disk;

        private IContainer components = null;
        private GroupBox groupBox1;
        private TextBox port;
        private Label label2;
        private TextBox ip;
        private Label label1;
        private Button btnDownload;
        private Label label4;
        private Label label3;
        private ComboBox type;
        private Label label6;
        private Label label5;
        private ComboBox catLIst;
        private Button btnClose;
        private TextBox portName;
        private Label label7;
        private Button btnSave;
        private Button btnGetData;

        public DaHuaChen(string url, string baseQuery)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            ServerDomain = url;
            BaseQuery = baseQuery;

            disk = "d:";
            v = "1";
        }

        private void DaHuaChen_Load(object sender, EventArgs e)
        {
            AppDir = AppDomain.CurrentDomain.BaseDirectory;

            // For a base directory of "C:\App\", this yields ["C", "\App\"], so disk becomes "C:".
            string[] dirs = AppDir.Split(':');

            disk = dirs[0] + ":";

            ip.Text = HConfigHelper.Read("VALSABEX_CHEN_IP");
            port.Text = HConfigHelper.Read("VALSABEX_CHEN_PORT");
            portName.Text = HConfigHelper.Read("VALSABEX_CHEN_PORT_NAME");
            type.Text = HConfigHelper.Read("VALSABEX_CHEN_TYPE_STR");
            // v comes from its own stored key rather than from the combo text, so it reflects the
            // last saved format until Save runs again.
            v = HConfigHelper.Read("VALSABEX_CHEN_TYPE");

            LoadGoodsCategory();
        }

        private void LoadGoodsCategory()
        {
            string output = "";
            try
            {
                output = HRequest.get(ServerDomain + "goodscategory/index?" + BaseQuery);

                HLog.write(output);
                // The server answers with the literal "empty" when there are no categories. In
                // that case the combo keeps its designer items.
                if ("empty".Equals(output))
                {
                    return;
                }

                catLIst.Items.Clear();
                // The first entry's text is sent as the cat value by Download, just like a real
                // category name.
                catLIst.Items.Add("全部分类");

                List<VALSABEXGoodsCategory> list = JsonConvert.DeserializeObject<List<VALSABEXGoodsCategory>>(output);
                foreach (VALSABEXGoodsCategory item in list)
                {
                    catLIst.Items.Add(item.Name);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("网络请求失败，原因：" + err.Message, "错误提示");
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                string s_ip = ip.Text.Trim();
                string s_port = port.Text.Trim();
                string s_portName = portName.Text.Trim();
                string s_type = type.Text.Trim();

                // Picking the third entry (TMA07) gives index 2, so v is "3". With no selection
                // the index is -1, so v is "0". v must be set before NewDHConfigIniFiles, which
                // substitutes it into the templates.
                v = (type.SelectedIndex+1).ToString();

                HConfigHelper.update("VALSABEX_CHEN_IP", s_ip);
                HConfigHelper.update("VALSABEX_CHEN_PORT", s_port);
                HConfigHelper.update("VALSABEX_CHEN_PORT_NAME", s_portName);
                HConfigHelper.update("VALSABEX_CHEN_TYPE", v);
                HConfigHelper.update("VALSABEX_CHEN_TYPE_STR", s_type);
                HConfigHelper.Save();

                NewDHConfigIniFiles(s_ip);

                MessageBox.Show("保存成功！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads dhpluversion.ini.tpl, dhip.ini.tpl and dhplupathname.ini.tpl from AppDir as GB2312
        /// and replaces {ip}, {v} and {path}. It writes the result next to each template without
        /// the .tpl suffix.
        /// </summary>
        private void NewDHConfigIniFiles(string ipVal)
        {
            
            string[] files = { "dhpluversion.ini", "dhip.ini", "dhplupathname.ini"};
            foreach (string file in files)
            {
                string file2 = file + ".tpl";
                string context = HFile.read(AppDir + file2, Encoding.GetEncoding("GB2312"));
                string output = context.Replace("{ip}", ipVal).Replace("{v}", v).Replace("{path}", disk + "\\ddx-plu-" + ipVal + "-"+v+".txt");

                HFile.write(output, AppDir + file);
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                string s_catName = catLIst.Text;
                string s_ip = ip.Text.Trim();

                // The format must be selected, but the query uses v, so a format chosen without
                // saving is not applied.
                if (type.SelectedItem == null)
                {
                    MessageBox.Show("请选择数据格式！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                string output = HRequest.get(ServerDomain + "goods/getplu?" + BaseQuery + "&cat=" + System.Web.HttpUtility.UrlEncode(s_catName) + "&plu=" + v);
                HLog.write(output);
                if ("empty".Equals(output))
                {
                    MessageBox.Show("没有可下载的商品请确认！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                VALSABEXJson retJson = JsonConvert.DeserializeObject<VALSABEXJson>(output);

                // A false rs turns the server's message into an exception, which the catch below
                // shows.
                if (!retJson.rs)
                {
                    throw new HVerifyException(retJson.message);
                }

                // The plu folder under AppDir must already exist, because File.Open does not
                // create directories.
                saveToFile(retJson.data, AppDir + "plu\\" + s_ip + "-" + v + ".txt");

                saveToFile(retJson.data, disk + "\\ddx-plu-" + s_ip + "-" + v + ".txt");

                // The reachability check runs only when an IP was entered; with an empty IP the
                // send is attempted directly.
                if (!"".Equals(s_ip))
                {
                    if (!HRequest.CheckServeStatus(new string[] { s_ip}))
                    {
                        throw new HVerifyException("设备网络不通，请确认！");
                    }
                }
                // A result of 0 counts as success. Any other code is turned into text by
                // getMessageByCode and reported through the catch.
                int result = VALSABEXChen.dhSendPluDefault();
                if (result == 0)
                {
                    MessageBox.Show("下发成功", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    throw new HVerifyException(VALSABEXChen.getMessageByCode(result));
                }

            }
            catch (Exception err)
            {
                MessageBox.Show("下载失败，原因：" + err.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            
        }

        /// <summary>
        /// Empties the file, or creates it, and then writes str as GB2312, so the file holds only
        /// the new content.
        /// </summary>
        private void saveToFile(string str,string path)
        {
            FileStream fs = File.Open(path, FileMode.OpenOrCreate, FileAccess.Write);
            fs.Seek(0, SeekOrigin.Begin);
            fs.SetLength(0);//清空txt文件
            fs.Close();

            StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding("gb2312"));

            sw.Write(str);
            sw.Close();
        }

        private void btnGetData_Click(object sender, EventArgs e)
        {
            try
            {
                // Line breaks become commas, so rows are split on both newlines and commas.
                string s_file = HFile.read(AppDir + "record.txt", Encoding.GetEncoding("GB2312")).Replace("\n", ",");
                string[] rows = s_file.Split(',');

                Int32 pageSize = 50;
                StringBuilder sb = new StringBuilder();
                for (Int32 idx = 0; idx < rows.Length; idx ++)
                {
                    string col = rows[idx];
                    // Whitespace inside a row becomes ";" and NUL characters are dropped, so a row
                    // made only of NULs is skipped.
                    col = Regex.Replace(col, @"\s", ";");
                    col = col.Replace("\0", "");

                    if (String.IsNullOrEmpty(col))
                    {
                        continue;
                    }
                    // The batch is flushed before the current row is appended, counting by raw
                    // index, skipped rows included. At idx 49 it posts rows 0–48, and row 49
                    // starts the next batch. Each row ends with "|".
                    if (((idx + 1) % pageSize) == 0)
                    {
                        _postData(sb.ToString());
                        sb.Clear();
                    }
                    sb.Append(col);
                    sb.Append("|");
                }

                // An empty record file posts nothing but still reports success.
                if(sb.Length > 0)
                {
                    _postData(sb.ToString());
                }
                MessageBox.Show("回收成功！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception err)
            {

                MessageBox.Show("回收失败，原因："+err.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The batch is URL-encoded into the data parameter after BaseQuery. A false rs throws,
        /// which stops the remaining batches, but batches already posted stay on the server.
        /// </summary>
        private void _postData(string str)
        {
            
            string output = HRequest.post(ServerDomain + "goods/postchendata", BaseQuery + "&data=" + System.Web.HttpUtility.UrlEncode(str), "utf-8");
            HLog.write(output);
            VALSABEXJson retJson = JsonConvert.DeserializeObject<VALSABEXJson>(output);

            if (!retJson.rs)
            {
                throw new HVerifyException(retJson.message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// catLIst starts with format names as placeholder items. LoadGoodsCategory replaces them
        /// when the category request succeeds.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DaHuaChen));
            this.groupBox1 = new GroupBox();
            this.label6 = new Label();
            this.label5 = new Label();
            this.catLIst = new ComboBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.type = new ComboBox();
            this.port = new TextBox();
            this.label2 = new Label();
            this.ip = new TextBox();
            this.label1 = new Label();
            this.btnDownload = new Button();
            this.btnClose = new Button();
            this.portName = new TextBox();
            this.label7 = new Label();
            this.btnSave = new Button();
            this.btnGetData = new Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.portName);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.catLIst);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.type);
            this.groupBox1.Controls.Add(this.port);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.ip);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(316, 282);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "基础设置";
            // 
            // label6
            // 
            this.label6.AutoEllipsis = true;
            this.label6.AutoSize = true;
            this.label6.ForeColor = SystemColors.ControlText;
            this.label6.Location = new Point(6, 257);
            this.label6.Name = "label6";
            this.label6.Size = new Size(149, 12);
            this.label6.TabIndex = 9;
            this.label6.Text = "说明：只对下载数据有效。";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new Point(6, 212);
            this.label5.Name = "label5";
            this.label5.Size = new Size(96, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "下载的商品分类";
            // 
            // catLIst
            // 
            this.catLIst.FormattingEnabled = true;
            this.catLIst.Items.AddRange(new object[] {
            "BZ5数据格式",
            "BZ6数据格式",
            "TMA07数据格式"});
            this.catLIst.Location = new Point(6, 230);
            this.catLIst.Name = "catLIst";
            this.catLIst.Size = new Size(303, 20);
            this.catLIst.TabIndex = 7;
            this.catLIst.Text = "请选择需要同步的商品分类";
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            this.label4.AutoSize = true;
            this.label4.ForeColor = SystemColors.ControlText;
            this.label4.Location = new Point(4, 184);
            this.label4.Name = "label4";
            this.label4.Size = new Size(317, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "说明，不知道数据格式的话，请联系硬件采购服务商了解。";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new Point(6, 138);
            this.label3.Name = "label3";
            this.label3.Size = new Size(70, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "数据格式：";
            // 
            // type
            // 
            this.type.FormattingEnabled = true;
            this.type.Items.AddRange(new object[] {
            "大华BZ5数据格式",
            "大华BZ6数据格式",
            "大华TMA07数据格式",
            "其它称产品格式4",
            "其它称产品格式5",
            "其它称产品格式6",
            "其它称产品格式7",
            "其它称产品格式8",
            "其它称产品格式9",
            "其它称产品格式10"});
            this.type.Location = new Point(6, 153);
            this.type.Name = "type";
            this.type.Size = new Size(303, 20);
            this.type.TabIndex = 4;
            this.type.Text = "请选择设备的数据格式";
            // 
            // port
            // 
            this.port.Location = new Point(8, 102);
            this.port.Name = "port";
            this.port.Size = new Size(147, 21);
            this.port.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new Point(6, 87);
            this.label2.Name = "label2";
            this.label2.Size = new Size(44, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "端口：";
            // 
            // ip
            // 
            this.ip.Location = new Point(8, 48);
            this.ip.Name = "ip";
            this.ip.Size = new Size(301, 21);
            this.ip.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new Point(6, 32);
            this.label1.Name = "label1";
            this.label1.Size = new Size(97, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "电子称IP地址：";
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new Point(347, 77);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new Size(190, 74);
            this.btnDownload.TabIndex = 1;
            this.btnDownload.Text = "下载数据到电子称";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new EventHandler(this.btnDownload_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(347, 242);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(190, 52);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "退出";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // portName
            // 
            this.portName.Location = new Point(163, 102);
            this.portName.Name = "portName";
            this.portName.Size = new Size(147, 21);
            this.portName.TabIndex = 11;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label7.Location = new Point(161, 87);
            this.label7.Name = "label7";
            this.label7.Size = new Size(70, 12);
            this.label7.TabIndex = 10;
            this.label7.Text = "端口名称：";
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(347, 20);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(190, 46);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "保存设置";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnGetData
            // 
            this.btnGetData.Location = new Point(347, 158);
            this.btnGetData.Name = "btnGetData";
            this.btnGetData.Size = new Size(190, 74);
            this.btnGetData.TabIndex = 5;
            this.btnGetData.Text = "回收电子称数据";
            this.btnGetData.UseVisualStyleBackColor = true;
            this.btnGetData.Click += new EventHandler(this.btnGetData_Click);
            // 
            // DaHuaChen
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(549, 306);
            this.Controls.Add(this.btnGetData);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DaHuaChen";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "电子称设置";
            this.Load += new EventHandler(this.DaHuaChen_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

    }
}

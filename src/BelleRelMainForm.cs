/*
 * Runs a tray-resident print client that pulls print tasks from a server, lists them, and sends
 * each one to a registered printer, with barcode scanner checks, a cash drawer and sound alerts
 * alongside. Load reads the host, key and printer ids from configuration and builds BaseQuery.
 * LoadServerData then fills _mainData, whose APIDomain every later API call needs. Three timers
 * drive the work: TimerLoadTask fetches tasks, PrinterTaskTimer starts at most one queued task per
 * tick, and TimerNetwork checks reachability and reports collected finished and failed ids. Print
 * results return through _document's events, which update the pending view and
 * ShopPrinterTaskList; both are matched by task id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using HongJuZi.Log;
using HongJuZi.Net;
using HongJuZi.FileSystem;
using System.Diagnostics;
using HongJuZi.Exceptions;
using Newtonsoft.Json;
using BelleRel.poco;
using System.Web;
using BelleRel.lib;
using System.Drawing;
using System.Media;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.IO.Ports;

namespace BelleRel
{
    /// <summary>
    /// The form owns all shared state: the task and printer collections, the shared print document
    /// and the id strings reported back to the server. Its timers and event handlers all run
    /// through this one instance.
    /// </summary>
    public class BelleRelMainForm : Form
    {
        /// <summary>
        /// 秘钥
        /// </summary>
        private string APPSecret = "";

        /// <summary>
        /// Local path where the shop's QR image is cached. After LoadServerData, _mainData.QRFile
        /// is replaced by this path, so previews and the print document read the local file rather
        /// than the remote one.
        /// </summary>
        private static string QRFile = "./shop-wxqr.jpg";

        /// <summary>
        /// 版本号
        /// </summary>
        private string APPVersion = "5.0.0";

        /// <summary>
        /// 系统基本数据
        /// </summary>
        private VALSABEXMainInitData _mainData = null;

        /// <summary>
        /// 系统域名
        /// </summary>
        private string ServerDomain = "";

        /// <summary>
        /// 机器码
        /// </summary>
        private string MachineCode = "";

        /// <summary>
        /// 通用请求路径
        /// </summary>
        private string BaseQuery = "";

        /// <summary>
        /// 默认打印机
        /// </summary>
        private string DefaultPrinter;

        /// <summary>
        /// 运行中？
        /// </summary>
        private string VALSABEXRunning = "0";

        /// <summary>
        /// 扫描枪监听对像
        /// </summary>
        private VALSABEXScanerHook listener = new VALSABEXScanerHook();

        /// <summary>
        /// 是否开放声音提醒
        /// </summary>
        private bool OpenPlaySound = true;

        /// <summary>
        /// 事件记录器
        /// </summary>
        private Dictionary<string, bool> PrintEventHandler;

        /// <summary>
        /// 打印器
        /// </summary>
        private PrintDocument PrinterDocument;

        /// <summary>
        /// 待打印任务列表
        /// </summary>
        private List<VALSABEXPrinterTask> ShopPrinterTaskList;

        /// <summary>
        /// 已打印完成任务列表
        /// </summary>
        private List<VALSABEXPrinterTask> ShopFinishPrinterTaskList;

        /// <summary>
        /// 是否有网
        /// </summary>
        private bool IsOkNetwork;

        /// <summary>
        /// One print document is shared by all tasks. ExecPrinting refills it before each print,
        /// and its three events report progress back through UpdateTaskDoing, UpdateTaskFinish and
        /// UpdateTaskError.
        /// </summary>
        private VALSABEXPrintDocument _document = null;

        /// <summary>
        /// A single player is reused for every alert. DoPlay points it at a new file each time.
        /// </summary>
        private SoundPlayer _player;

        /// <summary>
        /// 打印机ID
        /// </summary>
        private string _printerIds = "";

        /// <summary>
        /// 是否正在加载打印任务中
        /// </summary>
        private bool IsLoadingPrinterTaskList = false;

        private static bool _isLoading = false;

        /// <summary>
        /// Set when a request is attempted before _mainData exists, so the "no network" tip and
        /// early null return happen on that call. The next call clears the flag and goes on to the
        /// request.
        /// </summary>
        private static bool _isNetworkError = false;

        /// <summary>
        /// Serialises DoPlay's file check and player update, because all sound helpers share
        /// _player.
        /// </summary>
        private static readonly object objLock = new object();

        /// <summary>
        /// Comma-prefixed ids of failed tasks, e.g. ",12,15". SyncPrinTaskStatusLatest reports them
        /// and clears the string only after the server answers "success".
        /// </summary>
        private string errIds = "";

        /// <summary>
        /// Comma-prefixed ids of finished tasks, built and cleared the same way as errIds.
        /// </summary>
        private string doneIds = "";

        /// <summary>
        /// 已添加的打印机
        /// </summary>
        private Dictionary<int, VALSABEXPrinter> ShopPrinterList = null;

        /// <summary>
        /// 是否正在操作
        /// </summary>
        private bool IsLoading = false;

        /// <summary>
        /// Designer container. The timers, tray icon and context menu are created with it, so
        /// Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem BtnSetting;
        private System.Windows.Forms.ToolStripMenuItem 帮助HToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem BtnHelp;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem BtnYiJian;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem BtnAboutMe;
        private System.Windows.Forms.ToolStripMenuItem BtnGoHongJuZi;
        private System.Windows.Forms.ToolStripMenuItem BtnSupport;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel NetWorkStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.Timer TimerNetwork;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ListView PrinterTaskList;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button BtnRefreshUsePrinterList;
        private System.Windows.Forms.Button BtnDeletePrinter;
        private System.Windows.Forms.Button BtnAddNewPrinter;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ListView PrinterList;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button BtnDeleteTask;
        private System.Windows.Forms.Button BtnPausePrint;
        private System.Windows.Forms.Button BtnStartPrinting;
        private System.Windows.Forms.Button BtnRefreshTask;
        private System.Windows.Forms.ListView LocalPrinterList;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel CurShopName;
        private System.Windows.Forms.Button BtnRefreshAddedPrinterList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem BtnExit;
        private System.Windows.Forms.Timer PrinterTaskTimer;
        private System.Windows.Forms.ToolStripMenuItem BtnShowPrintPreview;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader OrderCode;
        private System.Windows.Forms.ToolStripMenuItem BtnSystemSetting;
        private System.Windows.Forms.ToolStripStatusLabel PrintStatusLabel;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ListView PrintTaskFinishList;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader12;
        private System.Windows.Forms.ColumnHeader columnHeader13;
        private System.Windows.Forms.ColumnHeader columnHeader14;
        private System.Windows.Forms.ColumnHeader columnHeader15;
        private System.Windows.Forms.ColumnHeader columnHeader16;
        private System.Windows.Forms.ColumnHeader columnHeader17;
        private System.Windows.Forms.ColumnHeader columnHeader18;
        private System.Windows.Forms.NotifyIcon MinIcon;
        private System.Windows.Forms.ContextMenuStrip CMSList;
        private System.Windows.Forms.ToolStripMenuItem BtnOpenMain;
        private System.Windows.Forms.ToolStripMenuItem CMSBtnExit;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem BtnGoShopUrl;
        private System.Windows.Forms.ToolStripMenuItem BtnToAdmin;
        private System.Windows.Forms.ToolStripMenuItem BtnToUI;
        private System.Windows.Forms.ColumnHeader 状态;
        private System.Windows.Forms.Timer TimerLoadTask;
        private System.Windows.Forms.Button BtnSound;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem tsmBtnStartOnWindows;
        private System.Windows.Forms.ToolStripMenuItem tsmBtnCancelStartWindows;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem DHChenSetting;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.Button btnOpenQianXiang;
        private System.Windows.Forms.ToolStripMenuItem btnCleanChenData;
        private System.Windows.Forms.ToolStripMenuItem 下载最新版ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmBtnClean;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;

        /// <summary>
        /// Builds the empty collections and the shared print document, and subscribes to the
        /// document and scanner events. No configuration or network work happens here; that waits
        /// for the Load event.
        /// </summary>
        public BelleRelMainForm()
        {
            InitializeComponent();

            IsOkNetwork = false;

            ShopPrinterList = null;

            this._printerIds = "";

            this.ShopPrinterTaskList = new List<VALSABEXPrinterTask>();

            this.ShopFinishPrinterTaskList = new List<VALSABEXPrinterTask>();

            this.PrintEventHandler = new Dictionary<string, bool>();

            this.PrinterDocument = new PrintDocument();

            // Takes the system default printer name from a fresh PrintDocument, whose settings
            // start on that printer.
            this.DefaultPrinter = this.PrinterDocument.PrinterSettings.PrinterName;

            // Double-buffered painting reduces flicker while list views are repainted from timer
            // ticks.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            this.UpdateStyles();

            this._mainData = null;

            this._player = new SoundPlayer();

            this._document = new VALSABEXPrintDocument();

            // These handlers move a task out of the running state once the document reports
            // progress, completion or failure.
            this._document.PrintDoingEvent += new UpdateTaskDoingEventHandler(UpdateTaskDoing);
            this._document.PrintFinishEvent += new UpdateTaskFinishEventHandler(UpdateTaskFinish);
            this._document.PrintErrorEvent += new UpdateTaskErrorEventHandler(UpdateTaskError);

            this.listener.ScanerEvent += new VALSABEXScanerHook.ScanerDelegate(Listener_ScanerEvent);
        }

        /// <summary>
        /// Checks a scanned code with the server and plays a sound for the outcome. Permission
        /// refusal or unreadable JSON plays the error sound, rs false plays the warning sound and
        /// logs the message, and rs true plays the success sound. Codes that do not match the
        /// pattern are ignored without any request.
        /// </summary>
        private void Listener_ScanerEvent(VALSABEXScanerHook.ScanerCodes codes)
        {
            //处理扫描枪数据

            if (codes.Result == null || codes.Result.Equals(""))
            {
                return;
            }

            // Normalises the scan so that the pattern below fits, e.g. "QR--.12.34" becomes
            // "qr__.12.34".
            string code = codes.Result.ToLower().Replace("-", "_");

            // IsMatch searches anywhere in the code, so extra text before or after the pattern is
            // still accepted and sent to the server.
            Regex regex = new Regex("qr__\\.\\d+\\.\\d+");

            if (!regex.IsMatch(code))
            {
                return;
            }

            // Passing false for isEmpty makes an rs:false reply come back whole instead of as
            // "empty", so the JSON below can be read for its message.
            string response = RequestApiUrl("order/scaner", "data=" + code, false);

            if (response == null)
            {
                return;
            }

            // The server refuses with this plain text instead of JSON, so it must be caught before
            // deserialising.
            if ("Permission denied!".Equals(response))
            {
                PlayHeXiaoErrorSound();

                HLog.write(response);

                return;
            }

            try
            {
                VALSABEXJsonException json = JsonConvert.DeserializeObject<VALSABEXJsonException>(response);

                if (json == null)
                {
                    PlayHeXiaoErrorSound();

                    return;
                }

                if (!json.rs)
                {
                    PlayHeXiaoWarningSound();

                    HLog.write(json.message);

                    return;
                }

                PlayHeXiaoOkSound();
            }
            catch (Exception ex)
            {
                HLog.write(ex.Message);

                HLog.write(response);
            }
        }

        /// <summary>
        /// Startup runs in a fixed order: record the prior running flag and store "1"; read host,
        /// key and printer ids; build BaseQuery; start the scanner. With no key it opens settings
        /// and stops, leaving the load to UpdateSystemSettings. Otherwise it checks the host and
        /// loads server data only when the host is reachable.
        /// </summary>
        private void BelleRelMainForm_Load(object sender, EventArgs e)
        {
            string version = HConfigHelper.Read("VALSABEX_VERSION");

            // The old value must be kept before the update below overwrites the stored flag,
            // because FormClosed decides from it.
            this.VALSABEXRunning = HConfigHelper.Read("VALSABEX_RUNNING");

            HConfigHelper.update("VALSABEX_RUNNING", "1");

            HConfigHelper.Save();

            this.ServerDomain = HConfigHelper.Read("VALSABEX_SERVER_HOST");

            this.APPSecret = HConfigHelper.Read("VALSABEX_APPSECRET");

            this._printerIds = HConfigHelper.Read("VALSABEX_PIDS");

            this.MachineCode = HongJuZi.Utils.HMachineCode.GetMachineCodeString();

            // Version comes from configuration, not from APPVersion.
            this.BaseQuery = "key=" + this.APPSecret + "&pccode=" + this.MachineCode + "&_v=" + version;

            // The scanner hook starts before the key check, so it runs even when the settings
            // dialog is shown first.
            listener.Start();

            if ("".Equals(this.APPSecret))
            {
                SystemSetting system = new SystemSetting(this.ServerDomain, this.APPSecret);

                system.myEvent += new UpdateEventHandler(UpdateSystemSettings);

                system.ShowDialog();

                return;
            }

            HLog.cleanLogFiles(15);

            // Only the host part of ServerDomain is probed. On failure the form stays with
            // IsOkNetwork false, which keeps the print and load timers idle.
            if (!HRequest.CheckServeStatus(new string[] { HongJuZi.Utils.HUrlHelper.GetDomain(this.ServerDomain) }))
            {
                ShowToolTip("系统提示", "服务器不能正常连接，请确认本电脑可以上网！~", 5);

            }
            else
            {
                this.IsOkNetwork = true;

                LoadServerData();

                this.NetWorkStatus.Text = "正常";

                this.NetWorkStatus.ForeColor = System.Drawing.Color.Green;

                this.PrintStatusLabel.Text = "全自动打印工作中";

                this.PrintStatusLabel.ForeColor = System.Drawing.Color.Blue;
            }
        }

        /// <summary>
        /// Fetches the shop's start-up data and fills the views from it. The reply is a wrapper
        /// whose data field is itself a JSON string, so it is parsed twice. Tasks, then registered
        /// printers, then local printers are loaded. The local list must come after
        /// LoadPrinterList, because it hides printers already in ShopPrinterList.
        /// </summary>
        private void LoadServerData()
        {
            if (!this.IsOkNetwork)
            {
                return;
            }

            string response = "";

            try
            {
                response = HRequest.get(this.ServerDomain + "index?" + BaseQuery);

                // Turning the plain-text refusal into an exception routes it through the same
                // tooltip as a failed request.
                if ("Permission denied!".Equals(response))
                {
                    throw new HVerifyException("非法请求！");
                }
            }
            catch (Exception ex)
            {
                ShowToolTip("错误提示", "网络请求失败，原因：" + ex.Message, 5);

                return;
            }

            HLog.write(response);

            VALSABEXJson json = JsonConvert.DeserializeObject<VALSABEXJson>(response);

            // An rs false reply shows its message and leaves _mainData null, so later
            // RequestApiUrl calls return early.
            if (!json.rs)
            {
                MessageBox.Show(json.message, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            this._mainData = JsonConvert.DeserializeObject<VALSABEXMainInitData>(json.data);

            this.CurShopName.Text = this._mainData.ShopName + "感谢您的使用！";

            this.LoadPrinterTaskList(1);

            this.LoadPrinterList();

            this.LoadLocalPrinterList();

            // Downloads the QR image only when the remote value looks like a URL (contains "://")
            // and no local copy exists. An existing cached file is kept even if the remote image
            // changed.
            FileInfo file = new FileInfo(QRFile);

            if (this._mainData.QRFile != null && (!file.Exists) && _mainData.QRFile.IndexOf("://") >= 0)
            {
                HRequest.Download(this._mainData.QRFile, QRFile);
            }

            // Any non-null value becomes the local path, whether or not a download happened. Null
            // becomes "" so later code can pass it on without a null check.
            if (this._mainData.QRFile == null)
            {
                this._mainData.QRFile = "";
            }
            else
            {
                this._mainData.QRFile = QRFile;
            }

            // The prompt appears for any NeedUpdate value other than 1. Choosing OK opens
            // UpdateUrl in the default handler.
            if (this._mainData.NeedUpdate != 1)
            {
                if (DialogResult.OK == MessageBox.Show("有新版本" + this._mainData.Version + "，请立即下载使用！", "更新提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information))
                {
                    Process.Start(this._mainData.UpdateUrl);
                }
            }
        }

        /// <summary>
        /// Adds server tasks to both the pending view and ShopPrinterTaskList. Each row's
        /// ToolTipText "任务：&lt;id&gt;" is the key later handlers search for. Sub-item 5 is the
        /// status column. No duplicate check is made, so a task sent twice appears twice.
        /// </summary>
        private void AddPrinterTaskListItemsByServer(string json)
        {
            // These sentinels cover a null reply, RequestApiUrl's "empty" result, and JSON null or
            // an empty array.
            if (json == null || "null".Equals(json) || "empty".Equals(json) || "[]".Equals(json))
            {
                return;
            }

            try
            {
                List<VALSABEXPrinterTask> list = JsonConvert.DeserializeObject<List<VALSABEXPrinterTask>>(json);

                foreach (VALSABEXPrinterTask task in list)
                {
                    ListViewItem item = new ListViewItem(task.Id.ToString());

                    item.ToolTipText = "任务：" + task.Id.ToString();

                    item.SubItems.Add(task.Name);

                    item.SubItems.Add(task.ZhuoHao);

                    item.SubItems.Add(task.PrintTypeName);

                    item.SubItems.Add(task.Number.ToString());

                    item.SubItems.Add(task.StatusName);

                    item.SubItems.Add(task.PrinterName);

                    item.SubItems.Add(task.OrderName);

                    // Inserting at index 0 while appending to the list below keeps the view
                    // newest-first and the list oldest-first. ExecPrinting(int) relies on this
                    // mapping.
                    PrinterTaskList.Items.Insert(0, item);

                    this.ShopPrinterTaskList.Add(task);
                }
            }
            catch (Exception e)
            {
                // A parse failure is reported to the server with the exception message and raw
                // JSON. Tasks added before the failure stay in both collections.
                RequestApiUrl("printertask/updatejsonerror", "msg=" + e.Message + "&json=" + json);
            }
        }

        /// <summary>
        /// Fetches tasks for the configured printers. Load and the refresh button pass all=1; the
        /// one-second timer passes 0. The flag is cleared straight after the response, before the
        /// reply is checked, so a bad reply does not leave loading blocked.
        /// </summary>
        private void LoadPrinterTaskList(int all)
        {
            if ((!this.IsOkNetwork) || this.IsLoadingPrinterTaskList)
            {
                return;
            }

            this.IsLoadingPrinterTaskList = true;

            string response = RequestApiUrl("printertask/getlist", "pids=" + this._printerIds + "&all=" + all);

            HLog.write(response);

            IsLoadingPrinterTaskList = false;

            if (response == null || "empty".Equals(response) || "null".Equals(response))
            {
                return;
            }

            AddPrinterTaskListItemsByServer(response);
        }

        /// <summary>
        /// 加载打印机列表
        /// </summary>
        private void LoadLocalPrinterList()
        {
            foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                bool hasIn = false;

                ListViewItem item = new ListViewItem(printer);

                if (this.ShopPrinterList == null)
                {
                    LocalPrinterList.Items.Add(item);

                    continue;
                }

                foreach (KeyValuePair<int, VALSABEXPrinter> p in this.ShopPrinterList)
                {
                    if (p.Value.PrinterName == printer)
                    {
                        hasIn = true;

                        break;
                    }
                }

                if (! hasIn)
                {
                    LocalPrinterList.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Handles a failed print: records the id in errIds, marks the task row red, shows the
        /// printer's live status in PrinterList column 2, reports that status to the server, and
        /// alerts the user. It finally frees the printer so PrinterTaskTimer can start another task
        /// on it.
        /// </summary>
        private void UpdateTaskError(VALSABEXPrinterTask task, string message, HPrinter.PrinterStatus status)
        {
            this.errIds = this.errIds + "," + task.Id.ToString();

            // Rows are matched through the tooltip key, because the visible columns can repeat
            // between tasks.
            for (int i = this.PrinterTaskList.Items.Count - 1; i >= 0; i--)
            {
                ListViewItem item = this.PrinterTaskList.Items[i];

                if (("任务：" + task.Id.ToString()).Equals(item.ToolTipText))
                {
                    item.SubItems[5].Text = "打印出错";

                    item.SubItems[5].ForeColor = System.Drawing.Color.Red;

                    SyncShopTaskListItemStatus("打印出错", (int)PrintTaskStatus.IS_ERROR, task.Id);

                    break;
                }
            }

            foreach (ListViewItem item in this.PrinterList.Items)
            {
                if (task.PrinterName.Equals(item.SubItems[1].Text))
                {
                    item.SubItems[2].Text = HPrinter.StatusMap[(short)status];

                    break;
                }
            }

            // SyncPrinterStatus takes parallel comma-prefixed lists; a single printer becomes
            // ",<id>" and ",<status>".
            SyncPrinterStatus("," + task.PrinterId.ToString(), "," + ((short)status).ToString());

            ShowToolTip("打印失败", task.ZhuoHao + "，" + task.PrintTypeName + "打印失败！");

            SyncShopTaskListItemStatus("打印有错误", (int)PrintTaskStatus.IS_ERROR, task.Id);
            PlayErrorSound();
            // Without resetting to NORMAL, ExecPrinting would keep treating this printer as
            // PRINT_RUNNING and skip every later task for it.
            this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.NORMAL;
        }

        /// <summary>
        /// Shows a balloon on the tray icon. The icon is the form's only notice channel while it is
        /// hidden, and the two-argument overload passes 3.
        /// </summary>
        private void ShowToolTip(string title, string message, int sec)
        {
            this.MinIcon.BalloonTipText = message;

            this.MinIcon.BalloonTipTitle = title;

            this.MinIcon.ShowBalloonTip(sec);
        }

        private void ShowToolTip(string title, string message)
        {
            ShowToolTip(title, message, 3);
        }

        /// <summary>
        /// Clears the PRINT_RUNNING mark set by ExecPrinting as soon as the document reports
        /// progress. Another task for the same printer can then start on a later tick.
        /// </summary>
        private void UpdateTaskDoing(VALSABEXPrinterTask task)
        {
            this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.NORMAL;
        }

        /// <summary>
        /// Moves a finished task from the pending view to the finished view as a green "完成" clone,
        /// and moves its data clone to ShopFinishPrinterTaskList, so both finished collections grow
        /// in step. If the row is no longer present (for example, deleted meanwhile), neither
        /// collection changes, but the id is still added to doneIds.
        /// </summary>
        private void UpdateTaskFinish(VALSABEXPrinterTask task)
        {
            this.doneIds = this.doneIds + "," + task.Id.ToString();

            for (int i = this.PrinterTaskList.Items.Count - 1; i >= 0; i--)
            {
                ListViewItem item = this.PrinterTaskList.Items[i];

                if (("任务：" + task.Id.ToString()).Equals(item.ToolTipText))
                {
                    // A clone is needed because a ListViewItem can belong to only one ListView at
                    // a time.
                    ListViewItem copy = (ListViewItem)item.Clone();

                    copy.SubItems[5].Text = "完成";

                    copy.SubItems[5].ForeColor = System.Drawing.Color.Green;

                    this.PrintTaskFinishList.Items.Add(copy);

                    PrinterTaskList.Items.Remove(item);

                    DeleteShopTaskListItemById(task.Id, true);

                    break;
                }
            }

            ShowToolTip("打印成功", task.ZhuoHao + "，" + task.PrintTypeName + "打印完成！");

            this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.NORMAL;

            PlayFinishSound();
        }

        /// <summary>
        /// Removes the last entry with this id, scanning from the end. With NeedCopy true it first
        /// stores a clone for the finished view. The break means a duplicated id loses only one
        /// entry per call.
        /// </summary>
        private void DeleteShopTaskListItemById(int id, bool NeedCopy)
        {
            for (int i = this.ShopPrinterTaskList.Count - 1; i >= 0; i--)
            {
                VALSABEXPrinterTask task = this.ShopPrinterTaskList[i];

                if (id == task.Id)
                {
                    if (NeedCopy)
                    {

                        this.ShopFinishPrinterTaskList.Add(task.Clone());
                    }

                    this.ShopPrinterTaskList.Remove(task);

                    break;
                }
            }
        }

        /// <summary>
        /// Writes the status onto the given task object and recolours its row; unknown statuses
        /// keep the previous colour. Callers pass the instance held in ShopPrinterTaskList, so the
        /// list entry changes too. That is what keeps PrinterTaskTimer from picking an errored task
        /// again.
        /// </summary>
        private void SyncPrintTaskViewListItemStatus(string statusName, int status, VALSABEXPrinterTask task)
        {
            task.Status = status;
            task.StatusName = statusName;

            foreach (ListViewItem item in this.PrinterTaskList.Items)
            {
                if (("任务：" + task.Id.ToString()).Equals(item.ToolTipText))
                {
                    item.SubItems[5].Text = statusName;

                    switch (status)
                    {
                        case (int)PrintTaskStatus.IN_QUEUE:
                        case (int)PrintTaskStatus.IS_WAITING:
                            item.SubItems[5].ForeColor = System.Drawing.Color.Black;
                            break;
                        case (int)PrintTaskStatus.IS_RUNNING:
                            item.SubItems[5].ForeColor = System.Drawing.Color.Orange;
                            break;
                        case (int)PrintTaskStatus.IS_FINISH:
                            item.SubItems[5].ForeColor = System.Drawing.Color.Green;
                            break;
                        case (int)PrintTaskStatus.IS_READ:
                            item.SubItems[5].ForeColor = System.Drawing.Color.Blue;
                            break;
                        case (int)PrintTaskStatus.IS_ERROR:
                            item.SubItems[5].ForeColor = System.Drawing.Color.Red;
                            break;
                        default:
                            break;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Updates only the data entry matched by id; the view is left as it is.
        /// </summary>
        private void SyncShopTaskListItemStatus(string statusName, int status, int id)
        {
            foreach (VALSABEXPrinterTask task in this.ShopPrinterTaskList)
            {
                if (id == task.Id)
                {
                    task.Status = status;
                    task.StatusName = statusName;

                    break;
                }
            }
        }

        #region 系统托盘功能设计
        /// <summary>
        /// Disposing the tray icon before closing removes it from the notification area at once.
        /// </summary>
        private void BtnExitSoft_Click(object sender, EventArgs e)
        {
            MinIcon.Dispose();
            this.Close();
        }

        #endregion

        /// <summary>
        /// Runs every five seconds. With no _mainData the form is marked offline. With check URLs
        /// present and the first one not equal to the fixed host in the condition, a failed probe
        /// marks it offline; labels change only on the online-to-offline transition. Every other
        /// case counts as online and flushes pending status reports.
        /// </summary>
        private void TimerNetwork_Tick(object sender, EventArgs e)
        {
            if (this._mainData == null)
            {
                this.IsOkNetwork = false;

                this.NetWorkStatus.Text = "没有网络！！！";

                this.NetWorkStatus.ForeColor = System.Drawing.Color.Red;

                this.PrintStatusLabel.Text = "不能工作";

                this.PrintStatusLabel.ForeColor = System.Drawing.Color.Red;

                return;
            }

            // An empty CheckUrls array, or one starting with the fixed host, skips probing
            // entirely and falls through to the online branch.
            if (_mainData.CheckUrls != null && _mainData.CheckUrls.Length > 0 && !_mainData.CheckUrls[0].Equals("seller.print-cloud.example") && (!HRequest.CheckServeStatus(_mainData.CheckUrls)))
            {
                if (!this.IsOkNetwork)
                {
                    return;
                }

                this.IsOkNetwork = false;

                this.NetWorkStatus.Text = "没有网络！！！";

                this.NetWorkStatus.ForeColor = System.Drawing.Color.Red;

                this.PrintStatusLabel.Text = "不能工作!!!";

                this.PrintStatusLabel.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                this.IsOkNetwork = true;

                this.NetWorkStatus.Text = "正常";

                this.NetWorkStatus.ForeColor = System.Drawing.Color.Green;


                // The working label is restored only while the print timer runs, so a paused state
                // keeps its pause label.
                if (this.PrinterTaskTimer.Enabled)
                {
                    this.PrintStatusLabel.Text = "全自动打印工作中";

                    this.PrintStatusLabel.ForeColor = System.Drawing.Color.Blue;
                }

                SyncPrinTaskStatusLatest();

                HLog.write("网络正常...");
            }
        }

        /// <summary>
        /// Reports collected ids, e.g. "doneids=,3,7&amp;errids=,5". The strings are cleared only
        /// on an exact "success"; otherwise they are kept and resent on the next network tick, with
        /// any ids added meanwhile.
        /// </summary>
        private void SyncPrinTaskStatusLatest()
        {
            if ("".Equals(this.errIds) && "".Equals(this.doneIds))
            {
                return;
            }

            if (IsLoading)
            {
                return;
            }

            IsLoading = true;

            string ret = RequestApiUrl("printertask/updatestatus", "doneids=" + this.doneIds + "&errids=" + this.errIds);
            
            this.IsLoading = false;

            if (!"success".Equals(ret))
            {
                ShowToolTip("错误提示", "任务状态更新失败，请确认本地可以打开网站！");

                return;
            }

            this.errIds = "";

            this.doneIds = "";
        }

        private void BtnExitSoft_Click_1(object sender, EventArgs e)
        {
            MinIcon.Dispose();
            Close();
        }

        private void RunningTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 刷新已添加的打印机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefreshAddedPrinterList_Click(object sender, EventArgs e)
        {
            this.PrinterList.Items.Clear();

            LoadPrinterList();
        }

        /// <summary>
        /// 刷新可以使用的打印机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefreshUsePrinterList_Click(object sender, EventArgs e)
        {
            this.LocalPrinterList.Items.Clear();

            LoadLocalPrinterList();
        }

        /// <summary>
        /// 添加新打印机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddNewPrinter_Click(object sender, EventArgs e)
        {

            if (this.LocalPrinterList.CheckedItems.Count < 1)
            {
                MessageBox.Show("请选择需要添加的新打印机！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!this.IsOkNetwork)
            {
                ShowToolTip("错误提示", "没有网络，请确认本电脑网络可用！");

                return;
            }

            List<string[]> printers = new List<string[]>();

            foreach (ListViewItem item in this.LocalPrinterList.CheckedItems)
            {
                string[] list = new string[]{
                    item.Text,
                    item.Text,
                    HPrinter.GetStatus(item.Text).ToString()
                };

                printers.Add(list);
            }

            string json = JsonConvert.SerializeObject(printers);

            string ret = RequestApiUrl("printer/post", "data=" + HongJuZi.Utils.HString.UrlEncode(json));

            // The dictionary is created before the reply is checked, so a failed add can still
            // turn a null list into an empty one.
            if (this.ShopPrinterList == null)
            {
                this.ShopPrinterList = new Dictionary<int, VALSABEXPrinter>();
            }

            if (ret != null && ret.IndexOf("success") >= 0)
            {
                // For "success-12,13", splitting on '-' and taking index 1 gives "12,13", then
                // ["12","13"]. The first checked printer gets id 12 and the second gets 13.
                string[] ids = ret.Split('-')[1].Split(',');

                int i = 0;

                foreach (string[] list in printers)
                {
                    ListViewItem nitem = new ListViewItem(list[0]);

                    nitem.SubItems.Add(list[1]);

                    this.PrinterList.Items.Add(nitem);

                    VALSABEXPrinter printer = new VALSABEXPrinter();

                    printer.Id = int.Parse(ids[i]);

                    printer.Name = list[1];

                    printer.PrinterName = list[0];

                    printer.Status = (int)HPrinter.GetStatus(list[0]);

                    printer.StatusName = HPrinter.StatusMap[(short)printer.Status];

                    this.ShopPrinterList.Add(printer.Id, printer);

                    i++;

                    //清除可用打印机列表里的数据
                    for (int j = this.LocalPrinterList.Items.Count - 1; j >= 0; j--)
                    {
                        ListViewItem litem = this.LocalPrinterList.Items[j];

                        if (list[0].Equals(litem.Text))
                        {
                            this.LocalPrinterList.Items.Remove(litem);
                        }
                    }
                }
            }
            else
            {
                showErrorDialog(ret);
            }
        }

        /// <summary>
        /// 删除已添加的打印机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeletePrinter_Click(object sender, EventArgs e)
        {

            if (this.PrinterList.CheckedItems.Count < 1)
            {
                MessageBox.Show("请选择需要删除的打印机！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            List<string[]> printers = new List<string[]>();

            foreach (ListViewItem item in this.PrinterList.CheckedItems)
            {
                printers.Add(new string[] {
                    item.SubItems[1].Text, item.Text
                });
            }

            string json = JsonConvert.SerializeObject(printers);

            string ret = RequestApiUrl("printer/delete", "data=" + HongJuZi.Utils.HString.UrlEncode(json));

            if ("success" == ret)
            {
                foreach(string[] p in printers)
                {
                    for (int i = this.PrinterList.Items.Count - 1; i >= 0; i--)
                    {
                        ListViewItem titem = this.PrinterList.Items[i];

                        if (p[0].Equals(titem.SubItems[1].Text))
                        {
                            this.PrinterList.Items.Remove(titem);
                        }
                    }
                }

                this._deleteShopPrinterItem(printers);

                this.LocalPrinterList.Items.Clear();

                LoadLocalPrinterList();
            }
            else
            {
                showErrorDialog(ret);
            }
        }

        /// <summary>
        /// Two-argument calls bind here, because C# prefers the overload needing no default
        /// argument. This one forwards isEmpty = true.
        /// </summary>
        private string RequestApiUrl(string url, string param)
        {
            return RequestApiUrl(url, param, true);
        }

        /// <summary>
        /// Calls an API path under _mainData.APIDomain with BaseQuery in the URL and param passed
        /// separately. It returns null when _mainData is missing or the request throws. It returns
        /// "empty" (or the raw reply when isEmpty is false) when the reply contains an rs:false
        /// object, and the raw reply otherwise. It also sets PrintStatusLabel from the outcome.
        /// </summary>
        private string RequestApiUrl(string url, string param, bool isEmpty = true)
        {
            if (this._mainData == null && !_isNetworkError)
            {
                _isNetworkError = true;

                ShowToolTip("错误提示", "没有网络，请确认本电脑网络可用！");
     
                return null;
            }

            _isNetworkError = false;

            try
            {
                HLog.write(this._mainData.APIDomain + url + "?" + BaseQuery);

                _isLoading = true;

                string response = HRequest.get(this._mainData.APIDomain + url + "?" + BaseQuery, param);
                
                _isLoading = false;

                // The test is a literal substring, so only the exact text {"rs":false with no
                // space after the colon counts as a failure. A null reply throws here and ends in
                // the catch, returning null.
                if (response.IndexOf("{\"rs\":false") >= 0)
                {
                    VALSABEXJsonException err = JsonConvert.DeserializeObject<VALSABEXJsonException>(response);

                    this.PrintStatusLabel.ForeColor = Color.Red;

                    this.PrintStatusLabel.Text = err.message;

                    // Callers that compare against "success" or test for "empty" depend on this
                    // sentinel instead of the JSON error body.
                    return isEmpty ? "empty" : response;
                }

                this.PrintStatusLabel.ForeColor = System.Drawing.Color.Blue;

                this.PrintStatusLabel.Text = "全自动无人看守工作中";

                return response;
            }
            catch (Exception ex)
            {
                ShowToolTip("错误提示", ex.Message);

                return null;
            }
        }

        /// <summary>
        /// One-argument form: the URL carries only the key, without pccode or version. It has no
        /// try/catch, so request exceptions and a null _mainData reach the caller, and it does not
        /// touch the status label. LoadPrinterList uses it.
        /// </summary>
        private string RequestApiUrl(string url)
        {
            return HRequest.get(this._mainData.APIDomain + url + "?key=" + this.APPSecret);
        }

        /// <summary>
        /// 从已添加打印机列表里清除数据
        /// </summary>
        /// <param name="list"></param>
        private void _deleteShopPrinterItem(List<string[]> list)
        {
            List<int> keys = new List<int>();

            foreach (KeyValuePair<int, VALSABEXPrinter> k in this.ShopPrinterList)
            {

                foreach (string[] s in list)
                {
                    if (s[0].Equals(k.Value.PrinterName))
                    {
                        keys.Add(k.Key);
                    }
                }
            }

            for (int j = 0; j < keys.Count; j++)
            {
                this.ShopPrinterList.Remove(keys[j]);
            }
        }

        /// <summary>
        /// Shows the message field of a JSON error body. A null or empty reply gets a generic
        /// "none" text instead.
        /// </summary>
        private void showErrorDialog(string response)
        {
            string tip;

            if (response == null || "".Equals(response))
            {
                tip = "错误信息：无。";
            }
            else
            {
                VALSABEXJsonException err = JsonConvert.DeserializeObject<VALSABEXJsonException>(response);

                tip = "错误信息：" + err.message;
            }

            MessageBox.Show(tip, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Application.Exit closes forms with CloseReason.ApplicationExitCall, so FormClosing's
        /// hide-to-tray branch does not stop it.
        /// </summary>
        private void BtnExit_Click(object sender, EventArgs e)
        {
            this.MinIcon.Dispose();

            Application.Exit();
        }

        /// <summary>
        /// Runs every 800 ms while enabled. It starts the first queued or waiting task in list
        /// order, i.e. the oldest, and then stops. If that task's printer is busy, ExecPrinting
        /// returns without change, and the same task is chosen again next tick, ahead of tasks for
        /// other printers.
        /// </summary>
        private void PrinterTaskTimer_Tick(object sender, EventArgs e)
        {
            if (!IsOkNetwork)
            {
                return;
            }

            if (1 > this.ShopPrinterTaskList.Count)
            {
                return;
            }

            foreach (VALSABEXPrinterTask task in this.ShopPrinterTaskList)
            {
                if (task.Status == (int)PrintTaskStatus.IN_QUEUE || (int)PrintTaskStatus.IS_WAITING == task.Status)
                {
                    // Breaking straight after the call also means the enumeration never advances
                    // after a step that may remove entries from ShopPrinterTaskList.
                    ExecPrinting(task);

                    break;
                }
            }
        }

        /// <summary>
        /// After confirmation, drops all pending tasks from memory and view, reloads the full list
        /// with all=1, and restarts automatic printing. The finished view is not touched.
        /// </summary>
        private void BtnRefreshTask_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK != MessageBox.Show("刷新重打任务，将把等待、正在打印任务进行还原到等待打印状态，并进行再次打印，确认要这样操作吗？", "操作确认", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                return;
            }

            if (this.ShopPrinterTaskList == null)
            {
                return;
            }

            this.ShopPrinterTaskList.Clear();

            this.PrinterTaskList.Items.Clear();

            LoadPrinterTaskList(1);

            this.PrinterTaskTimer.Enabled = true;

            this.PrintStatusLabel.Text = "全自动打印工作中";

            this.PrintStatusLabel.ForeColor = System.Drawing.Color.Blue;
        }

        /// <summary>
        /// Re-enables automatic printing and prints the selected row at once. Any exception, such
        /// as an index outside the task list, is shown in a dialog instead of propagating.
        /// </summary>
        private void BtnStartPrinting_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ShopPrinterTaskList.Count < 1)
                {
                    MessageBox.Show("当前没有可打印的任务哦！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    return;
                }

                if (this.PrinterTaskList.SelectedItems.Count < 1)
                {
                    MessageBox.Show("请选择需要打印的任务！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    return;
                }

                this.PrinterTaskTimer.Enabled = true;

                int i = this.PrinterTaskList.SelectedItems[0].Index;

                ExecPrinting(i);

                this.PrintStatusLabel.Text = "正在打印中";

                this.PrintStatusLabel.ForeColor = System.Drawing.Color.Green;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Row 0 of 3 rows maps to list entry 2, and row 2 maps to entry 0.
        /// </summary>
        private void ExecPrinting(int index)
        {
            // The list view shows the newest task first; ShopPrinterTaskList keeps them oldest first.
            ExecPrinting(this.ShopPrinterTaskList[this.ShopPrinterTaskList.Count - 1 - index]);
        }

        /// <summary>
        /// Prints one task. A task whose printer id is unknown is marked errored. A busy printer
        /// makes it return with the task left queued. Otherwise it marks the printer busy, loads
        /// the shared _document with this task, and dispatches on printer.Type to a port, label or
        /// system-driver path. The system-driver path refuses printers reporting error, warning or
        /// offline.
        /// </summary>
        public void ExecPrinting(VALSABEXPrinterTask task)
        {
            try
            {
                if (!this.ShopPrinterList.ContainsKey(task.PrinterId))
                {
                    PlayErrorSound();

                    SyncPrintTaskViewListItemStatus("打印机找不到", (int)PrintTaskStatus.IS_ERROR, task);

                    SyncShopTaskListItemStatus("打印机找不到", (int)PrintTaskStatus.IS_ERROR, task.Id);

                    this.errIds = this.errIds + "," + task.Id.ToString();

                    return;
                }

                VALSABEXPrinter printer = this.ShopPrinterList[task.PrinterId];

                if (printer.Status == (int)HPrinter.PrinterStatus.PRINT_RUNNING)
                {
                    return;
                }

                // The busy mark set here is cleared by UpdateTaskDoing, UpdateTaskFinish,
                // UpdateTaskError or the catch paths below.
                this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.PRINT_RUNNING;

                // Every document field is overwritten for this task, so whatever the previous
                // print left in _document is replaced.
                _document.SrcTargetG = this.CreateGraphics();

                _document.PrintTask = task;

                _document.QRFile = this._mainData.QRFile;

                _document.PaddingRight = task.PaddingRight;

                switch (printer.Type)
                {
                    case (int)PrinterPrintType.LAN:

                        printByCOM(task, printer);

                        break;
                    case (int)PrinterPrintType.LPT:

                        printByLPT(task, printer);

                        break;
                    case (int)PrinterPrintType.LABEL_V1:
                    case (int)PrinterPrintType.LABEL_V2:
                    case (int)PrinterPrintType.LABEL_V3:
                    case (int)PrinterPrintType.LABEL_V4:

                        printByLabel(task, printer);

                        break;
                    default:

                        if ((int)HPrinter.PrinterStatus.STATUS_ERROR == printer.Status || (int)HPrinter.PrinterStatus.STATUS_WARNING == printer.Status || (int)HPrinter.PrinterStatus.OFFLINE == printer.Status)
                        {
                            PlayErrorSound();

                            SyncPrintTaskViewListItemStatus("打印机有错", (int)PrintTaskStatus.IS_ERROR, task);

                            SyncShopTaskListItemStatus("打印机有错", (int)PrintTaskStatus.IS_ERROR, task.Id);

                            this.errIds = this.errIds + "," + task.Id.ToString();

                            return;
                        }
                        
                        printBySystem(task);

                        break;
                }

                // Catch paths in the print helpers set IS_ERROR on this same task object, so a
                // failed print keeps its red error row.
                if (task.Status != (int)PrintTaskStatus.IS_ERROR)
                {
                    SyncPrintTaskViewListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task);
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the print helpers still record the id for the server report
                // and free the printer.
                PlayErrorSound();

                this.errIds = this.errIds + "," + task.Id.ToString();

                ShowToolTip("错误提示", "打印错误，错误信息：" + ex.Message);

                this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.NORMAL;
            }
        }

        /// <summary>
        /// Prints through the system driver. On an exception it frees the printer and goes through
        /// UpdateTaskError with the printer's live status, so the printer row and server status are
        /// updated as well.
        /// </summary>
        private void printBySystem(VALSABEXPrinterTask task)
        {
            try
            {
                _document.Printing();

                SyncPrintTaskViewListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task);

                SyncShopTaskListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task.Id);
            }
            catch (Exception ex)
            {
                this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.NORMAL;

                UpdateTaskError(_document.PrintTask, ex.Message, HPrinter.GetStatus(_document.PrintTask.PrinterName));
            }
        }

        /// <summary>
        /// Sends the shared document over a port connection. On failure it only marks the task,
        /// records the id and frees the printer; the printer row and server printer status are left
        /// unchanged.
        /// </summary>
        private void printByCOM(VALSABEXPrinterTask task, VALSABEXPrinter printer)
        {
            try
            {
                _document.PrintingByCom(printer);

                SyncPrintTaskViewListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task);

                SyncShopTaskListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task.Id);
            }
            catch (Exception ex)
            {
                SyncPrintTaskViewListItemStatus("打印出错", (int)PrintTaskStatus.IS_ERROR, task);

                PlayErrorSound();

                this.errIds = this.errIds + "," + task.Id.ToString();

                ShowToolTip("错误提示", "打印错误，错误信息：" + ex.Message);

                this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.NORMAL;
            }
        }

        /// <summary>
        /// Label printers follow the same success and failure handling as printByCOM, using the
        /// label print routine.
        /// </summary>
        private void printByLabel(VALSABEXPrinterTask task, VALSABEXPrinter printer)
        {
            try
            {
                _document.PrintingByLabel(printer);

                SyncPrintTaskViewListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task);

                SyncShopTaskListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task.Id);
            }
            catch (Exception ex)
            {
                SyncPrintTaskViewListItemStatus("打印出错", (int)PrintTaskStatus.IS_ERROR, task);

                PlayErrorSound();

                this.errIds = this.errIds + "," + task.Id.ToString();

                ShowToolTip("错误提示", "打印错误，错误信息：" + ex.Message);

                this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.NORMAL;
            }
        }

        /// <summary>
        /// Parallel-port printers follow the same success and failure handling as printByCOM.
        /// </summary>
        private void printByLPT(VALSABEXPrinterTask task, VALSABEXPrinter printer)
        {
            try
            {
                _document.PrintingByLPT(printer);

                SyncPrintTaskViewListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task);

                SyncShopTaskListItemStatus("正在打印", (int)PrintTaskStatus.IS_RUNNING, task.Id);

            }
            catch (Exception ex)
            {
                SyncPrintTaskViewListItemStatus("打印出错", (int)PrintTaskStatus.IS_ERROR, task);

                PlayErrorSound();

                this.errIds = this.errIds + "," + task.Id.ToString();

                ShowToolTip("错误提示", "打印错误，错误信息：" + ex.Message);

                this.ShopPrinterList[task.PrinterId].Status = (int)HPrinter.PrinterStatus.NORMAL;
            }
        }

        /// <summary>
        /// The scanner result sounds use three separate files; print error and warning share one
        /// file.
        /// </summary>
        private void PlayHeXiaoErrorSound()
        {
            DoPlay("./sound/hexiao-error.wav");
        }

        private void PlayHeXiaoOkSound()
        {
            DoPlay("./sound/hexiao-ok.wav");
        }

        private void PlayHeXiaoWarningSound()
        {
            DoPlay("./sound/hexiao-fail.wav");
        }

        private void PlayErrorSound()
        {
            DoPlay("./sound/warning.wav");
        }

        private void PlayWarningSound()
        {
            DoPlay("./sound/warning.wav");
        }

        private void PlayFinishSound()
        {
            DoPlay("./sound/finish.wav");
        }

        /// <summary>
        /// Plays a wave file if sound is enabled and the file exists; a missing file is skipped
        /// without notice. Paths are relative to the working directory. Play is asynchronous, and a
        /// new call on the shared player cuts off a sound still playing.
        /// </summary>
        private void DoPlay(string filePath)
        {
            if (!this.OpenPlaySound)
            {
                return;
            }

            lock (objLock)
            {
                if (!new FileInfo(filePath).Exists)
                {
                    return;
                }

                _player.SoundLocation = filePath;

                _player.Play();
            }
        }

        /// <summary>
        /// 同步到云端
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="statusVal"></param>
        private void SyncPrinterStatus(string ids, string statusVal)
        {
            if ("".Equals(ids))
            {
                return;
            }

            string ret = RequestApiUrl("printer/astatus", "ids=" + ids + "&status=" + statusVal);

            if (!"success".Equals(ret))
            {
                ShowToolTip("错误提示", "更新打印机状态失败，请确认网络正常！");

                return;
            }
        }

        /// <summary>
        /// Uses the one-argument RequestApiUrl, so request exceptions reach the caller. Rows are
        /// appended without clearing PrinterList.
        /// </summary>
        private void LoadPrinterList()
        {
            if (!this.IsOkNetwork)
            {
                ShowToolTip("错误提示", "没有网络，请确认！");

                return;
            }

            string response = RequestApiUrl("printer/getlist");

            HLog.write(response);

            AddPrinterItemsByServer(response);
        }

        /// <summary>
        /// The reply is a JSON object keyed by printer id and replaces ShopPrinterList as a whole.
        /// Each printer's live status is compared with the server value; changed ones are updated
        /// locally and collected (printers gathers ids, ids gathers statuses) for one
        /// SyncPrinterStatus call. For example, printer 4 stored as 0 but now 3 gives ",4" and
        /// ",3".
        /// </summary>
        private void AddPrinterItemsByServer(string json)
        {
            if (json == null || "null".Equals(json) || "empty".Equals(json))
            {
                return;
            }

            this.ShopPrinterList = JsonConvert.DeserializeObject<Dictionary<int, VALSABEXPrinter>>(json);

            string printers = "";

            string ids = "";

            foreach (KeyValuePair<int, VALSABEXPrinter> printer in this.ShopPrinterList)
            {
                VALSABEXPrinter td = printer.Value;

                // Column order is short name, PrinterName, status. UpdateTaskError and the delete
                // button read columns 1 and 2 by index.
                ListViewItem item = new ListViewItem(td.Name);

                item.SubItems.Add(td.PrinterName);

                HPrinter.PrinterStatus f = HPrinter.GetStatus(td.PrinterName);

                if ((int)f != td.Status)
                {
                    td.Status = (int)f;

                    td.StatusName = HPrinter.StatusMap[(short)f];

                    printers = printers + "," + td.Id.ToString();

                    ids = ids + "," + td.Status.ToString();
                }

                item.SubItems.Add(td.StatusName);

                PrinterList.Items.Add(item);
            }

            if ("".Equals(printers))
            {
                return;
            }

            SyncPrinterStatus(printers, ids);
        }

        /// <summary>
        /// 官网
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnGoHongJuZi_Click(object sender, EventArgs e)
        {
            if (this._mainData == null)
            {
                Process.Start("http://www.maker-site.example?f=pcenter&sp=nokey");

                return;
            }

            Process.Start("http://www.maker-site.example?f=pcenter&sp=" + this._mainData.ShopId);
        }

        #region 010之下
        /// <summary>
        /// 帮助
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnHelp_Click(object sender, EventArgs e)
        {
            if (this._mainData == null)
            {
                Process.Start("http://www.maker-site.example/?f=pcenter&sp=nokey");

                return;
            }

            Process.Start("http://www.maker-site.example/?f=pcenter&sp=" + this._mainData.ShopId);
        }

        /// <summary>
        /// 意见反馈
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnYiJian_Click(object sender, EventArgs e)
        {
            if (this._mainData == null)
            {
                Process.Start("http://www.print-cloud.example?f=pcenter&sp=nokey");

                return;
            }

            Process.Start("http://www.print-cloud.example/?f=pcenter&sp=" + this._mainData.ShopId);
        }

        /// <summary>
        /// CS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSupport_Click(object sender, EventArgs e)
        {
            if (this._mainData == null)
            {
                Process.Start("http://www.print-cloud.example/?f=pcenter&sp=nokey");

                return;
            }

            Process.Start("http://www.print-cloud.example/?f=pcenter&sp=" + this._mainData.ShopId);
        }

        /// <summary>
        /// 关于
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAboutMe_Click(object sender, EventArgs e)
        {
            new SoftwareInfo(this._mainData == null ? "获取失败" : this._mainData.Version).ShowDialog();
        }

        /// <summary>
        /// Returns the first selected row, or null when nothing is selected.
        /// </summary>
        private ListViewItem GetSelectedPrintTaskItem()
        {
            if (this.PrinterTaskList.SelectedItems.Count < 1)
            {
                return null;
            }

            return this.PrinterTaskList.SelectedItems[0];
        }
        #endregion

        /// <summary>
        /// 预览打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnShowPrintPreview_Click(object sender, EventArgs e)
        {
            OpenPrintPreviewDialog(GetSelectedPrintTaskItem());
        }

        /// <summary>
        /// 列表双击预览打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrinterTaskList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OpenPrintPreviewDialog(GetSelectedPrintTaskItem());
        }

        /// <summary>
        /// Finds the task behind a row through its tooltip key and opens a preview with the local
        /// QR path. The row is also checked as a side effect. If no pending task has that id,
        /// nothing opens.
        /// </summary>
        private void OpenPrintPreviewDialog(ListViewItem item)
        {
            if (item == null)
            {
                MessageBox.Show("请先选择需要预览的打印任务！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                return;
            }

            item.Checked = true;

            // The split is on the full-width colon, so "任务：12" gives ["任务", "12"] and p[1] is the
            // id.
            string[] p = item.ToolTipText.Split('：');

            for (int i = 0; i < this.ShopPrinterTaskList.Count; i++)
            {
                VALSABEXPrinterTask task = this.ShopPrinterTaskList[i];

                if (p[1].Equals(task.Id.ToString()))
                {
                    new PrintPreview(task, this._mainData.QRFile).ShowDialog();

                    return;
                }
            }
        }

        /// <summary>
        /// 删除打印任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteTask_Click(object sender, EventArgs e)
        {
            if (PrinterTaskList.CheckedItems.Count < 1)
            {
                MessageBox.Show("请先选择需要删除的打印任务！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                return;
            }

            if (DialogResult.OK != MessageBox.Show("确认要删除此打印任务吗？删除后就不能恢复哦！", "操作确认", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                return;
            }

            string[] ids = new string[this.PrinterTaskList.CheckedItems.Count];

            int index = 0;

            foreach (ListViewItem item in PrinterTaskList.CheckedItems)
            {
                string[] p = item.ToolTipText.Split('：');

                ids[index] = p[1];

                index++;
            }

            string ret = RequestApiUrl("printertask/delete", "ids=" + string.Join(",", ids));

            if (!"success".Equals(ret))
            {
                MessageBox.Show("删除错误！" + ret, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            index = PrinterTaskList.CheckedItems.Count - 1;

            // Runs backwards because CheckedItems shrinks as each checked row is removed.
            for (; index >= 0; index--)
            {
                this.PrinterTaskList.Items.Remove(this.PrinterTaskList.CheckedItems[index]);
            }

            index = this.ShopPrinterTaskList.Count - 1;

            for (; index >= 0; index--)
            {
                VALSABEXPrinterTask task = this.ShopPrinterTaskList[index];

                foreach (string i in ids)
                {
                    if (task.Id.ToString().Equals(i))
                    {
                        this.ShopPrinterTaskList.Remove(task);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 点击操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrinterTaskList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            ListViewItem item = GetSelectedPrintTaskItem();

            if (item == null)
            {
                return;
            }

            item.Checked = !item.Checked;
        }

        private void BtnSystemSetting_Click(object sender, EventArgs e)
        {
            SystemSetting system = new SystemSetting(this.ServerDomain, this.APPSecret);

            system.myEvent += new UpdateEventHandler(UpdateSystemSettings);

            system.ShowDialog();
        }

        /// <summary>
        /// Callback from the settings dialog with the new key and host. It assumes the network is
        /// up, so LoadServerData's IsOkNetwork gate passes. It then empties the views and pending
        /// tasks and reloads. The rebuilt BaseQuery carries key and pccode but no version.
        /// </summary>
        private void UpdateSystemSettings(string key, string host)
        {
            this.ServerDomain = host;

            this.APPSecret = key;

            this.IsOkNetwork = true;

            this.NetWorkStatus.Text = "正常";

            this.NetWorkStatus.ForeColor = System.Drawing.Color.Green;

            this.LocalPrinterList.Items.Clear();

            this.PrinterList.Items.Clear();

            this.PrinterTaskList.Items.Clear();

            this.ShopPrinterTaskList.Clear();

            this.BaseQuery = "key=" + key + "&pccode=" + this.MachineCode;

            LoadServerData();
        }

        /// <summary>
        /// Only the automatic print timer stops; TimerLoadTask keeps adding tasks, and
        /// BtnStartPrinting turns the timer back on.
        /// </summary>
        private void BtnPausePrint_Click(object sender, EventArgs e)
        {
            this.PrinterTaskTimer.Enabled = false;

            this.PrintStatusLabel.Text = "暂停打印";

            this.PrintStatusLabel.ForeColor = System.Drawing.Color.Orange;
        }

        private void BtnOpenMain_Click(object sender, EventArgs e)
        {
            this.Visible = true;

            this.WindowState = FormWindowState.Normal;
        }

        private void CMSBtnExit_Click(object sender, EventArgs e)
        {
            this.MinIcon.Dispose();

            Application.Exit();
        }

        /// <summary>
        /// Minimising hides the window entirely, leaving the tray icon as the way back.
        /// </summary>
        private void BelleRelMainForm_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Visible = false;

                ShowToolTip("系统提示", "您也可以在小图标这里找到我哦~", 5);
            }
        }

        private void MinIcon_DoubleClick(object sender, EventArgs e)
        {
            this.Visible = true;

            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Opens the admin URL only when _mainData is loaded with a non-empty ShopDomain.
        /// </summary>
        private void BtnToAdmin_Click(object sender, EventArgs e)
        {
            if (this._mainData == null || "".Equals(this._mainData.ShopDomain))
            {
                MessageBox.Show("本店访问地址获取失败，请确认网络连接正常！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            System.Diagnostics.Process.Start(this._mainData.ShopAdminDomain);
        }

        private void BtnToUI_Click(object sender, EventArgs e)
        {
            if (this._mainData == null || "".Equals(this._mainData.ShopDomain))
            {
                MessageBox.Show("本店访问地址获取失败，请确认网络连接正常！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            Process.Start(this._mainData.ShopDomain);
        }

        /// <summary>
        /// The selected row's index is used directly as an index into ShopFinishPrinterTaskList.
        /// This holds because both are appended together in UpdateTaskFinish and neither is
        /// reordered.
        /// </summary>
        private void PrintTaskFinishList_DoubleClick(object sender, EventArgs e)
        {
            if (this.PrintTaskFinishList.SelectedItems.Count < 1)
            {
                return;
            }

            if (this.ShopFinishPrinterTaskList.Count < 1)
            {
                return;
            }

            new PrintPreview(this.ShopFinishPrinterTaskList[this.PrintTaskFinishList.SelectedItems[0].Index], this._mainData.QRFile).ShowDialog();
        }

        /// <summary>
        /// Runs every second. It passes all=0, unlike Load and refresh, which pass 1.
        /// </summary>
        private void TimerLoadTask_Tick(object sender, EventArgs e)
        {
            LoadPrinterTaskList(0);
        }

        /// <summary>
        /// The button text always names the action a further click would take.
        /// </summary>
        private void BtnSound_Click(object sender, EventArgs e)
        {
            if (OpenPlaySound)
            {
                OpenPlaySound = false;

                BtnSound.Text = "打开声音提示";

                return;
            }

            OpenPlaySound = true;

            BtnSound.Text = "关闭声音提示";
        }

        /// <summary>
        /// Restores the stored flag to "0" only if it was "0" before this run started, then removes
        /// the scanner hook.
        /// </summary>
        private void BelleRelMainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if ("0".Equals(this.VALSABEXRunning))
            {
                HConfigHelper.update("VALSABEX_RUNNING", "0");

                HConfigHelper.Save();
            }

            listener.Stop();
        }

        private void DHChenSetting_Click(object sender, EventArgs e)
        {
            new DaHuaChen(this.ServerDomain, this.BaseQuery).ShowDialog();
        }

        /// <summary>
        /// Opens the cash drawer from configuration. The port setting is required. Without an IP
        /// the port value is used as a serial port name, e.g. "COM1"; with an IP the drawer is
        /// reached over TCP at that IP and port.
        /// </summary>
        private void btnOpenQianXiang_Click(object sender, EventArgs e)
        {
            string VALSABEX_QIAN_XIANG_PORT = HConfigHelper.Read("VALSABEX_QIAN_XIANG_PORT");

            string VALSABEX_QIAN_XIANG_IP = HConfigHelper.Read("VALSABEX_QIAN_XIANG_IP");

            if (string.IsNullOrEmpty(VALSABEX_QIAN_XIANG_PORT))
            {
                MessageBox.Show("钱箱端口还没有设置，请联系技术人员设置！");

                return;
            }

            if (string.IsNullOrEmpty(VALSABEX_QIAN_XIANG_IP))
            {
                OpenCashBoxByCom(VALSABEX_QIAN_XIANG_PORT);

                return;
            }

            OpenCashBoxByIP(VALSABEX_QIAN_XIANG_IP, VALSABEX_QIAN_XIANG_PORT);
        }

        /// <summary>
        /// Opens the named serial port with default settings, writes a fixed five-byte command and
        /// closes it.
        /// </summary>
        private void OpenCashBoxByCom(string name)
        {
            byte[] buf = new byte[] { 27, (byte)'p', 0, 60, 255 };

            SerialPort port = new SerialPort(name);

            port.Open();

            port.Write(buf, 0, buf.Length);

            port.Close();
        }

        /// <summary>
        /// IPAddress.Parse and int.Parse throw on malformed settings before any socket is made. The
        /// finally block closes the socket whether connect or send succeeds.
        /// </summary>
        private void OpenCashBoxByIP(String a_strNetIP, String a_strPort)
        {
            IPEndPoint serv = new IPEndPoint(IPAddress.Parse(a_strNetIP), int.Parse(a_strPort));

            Socket mysocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                mysocket.Connect(serv);

                byte[] buf = new byte[] { 27, 112, 0, 128, 255 };

                mysocket.Send(buf);
            }
            finally
            {
                mysocket.Close();
            }
        }

        /// <summary>
        /// Blanks the five stored scale settings and saves them in one step.
        /// </summary>
        private void btnCleanChenData_Click(object sender, EventArgs e)
        {
            HConfigHelper.update("VALSABEX_CHEN_IP", "");
            HConfigHelper.update("VALSABEX_CHEN_PORT" , "" );
            HConfigHelper.update("VALSABEX_CHEN_PORT_NAME", "");
            HConfigHelper.update("VALSABEX_CHEN_TYPE", "");
            HConfigHelper.update("VALSABEX_CHEN_TYPE_STR", "");

            HConfigHelper.Save();

            MessageBox.Show("清空成功！");
        }

        private void 下载最新版ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this._mainData == null)
            {
                Process.Start("https://www.print-cloud.example/saas?id=103&spm=pc.printer&sp=nokey");

                return;
            }

            Process.Start("https://www.print-cloud.example/saas?id=103&spm=pc.printer&sp=" + this._mainData.ShopId);
        }

        /// <summary>
        /// Deletes the cached QR image and its 300x300 derivative from the executable's directory.
        /// With the cache gone, the next LoadServerData will download the image again.
        /// </summary>
        private void tsmBtnClean_Click(object sender, EventArgs e)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;

            string file1 = root + "/shop-wxqr.jpg";

            string file2 = root + "/shop-wxqr.jpg-300x300.png";

            if (System.IO.File.Exists(file1))
            {
                System.IO.File.Delete(file1);
            }
            if (System.IO.File.Exists(file2))
            {
                System.IO.File.Delete(file2);
            }

            MessageBox.Show("清除成功！");
        }

        private void MinIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// A user close (title bar or Alt+F4) is cancelled and the window hides to the tray, so
        /// printing continues. Other close reasons, such as Application.Exit or Windows shutdown,
        /// go through.
        /// </summary>
        private void BelleRelMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 检查关闭原因
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true; // 取消关闭操作
                this.Hide();     // 隐藏窗口
                this.WindowState = FormWindowState.Minimized; // 最小化
                this.MinIcon.Visible = true;

                this.MinIcon.ShowBalloonTip(2000, "应用程序运行中",
                    "程序已最小化到系统托盘",
                    ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// Releases the designer components, including the three timers and tray icon, when the
        /// form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It also enables TimerNetwork (5000 ms), PrinterTaskTimer (800 ms) and
        /// TimerLoadTask (1000 ms) from the start, so their IsOkNetwork and _mainData guards keep
        /// them idle until Load succeeds. The pending and finished task lists share the same
        /// eight-column layout, which keeps the status column at index 5 in both.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BelleRelMainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.BtnSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.BtnSystemSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.DHChenSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCleanChenData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmBtnStartOnWindows = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmBtnCancelStartWindows = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.BtnShowPrintPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmBtnClean = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.BtnExit = new System.Windows.Forms.ToolStripMenuItem();
            this.BtnGoShopUrl = new System.Windows.Forms.ToolStripMenuItem();
            this.BtnToAdmin = new System.Windows.Forms.ToolStripMenuItem();
            this.BtnToUI = new System.Windows.Forms.ToolStripMenuItem();
            this.帮助HToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BtnHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.BtnSupport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.BtnYiJian = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.BtnAboutMe = new System.Windows.Forms.ToolStripMenuItem();
            this.BtnGoHongJuZi = new System.Windows.Forms.ToolStripMenuItem();
            this.下载最新版ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.NetWorkStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.PrintStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.CurShopName = new System.Windows.Forms.ToolStripStatusLabel();
            this.TimerNetwork = new System.Windows.Forms.Timer(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnOpenQianXiang = new System.Windows.Forms.Button();
            this.BtnSound = new System.Windows.Forms.Button();
            this.BtnDeleteTask = new System.Windows.Forms.Button();
            this.BtnPausePrint = new System.Windows.Forms.Button();
            this.BtnStartPrinting = new System.Windows.Forms.Button();
            this.BtnRefreshTask = new System.Windows.Forms.Button();
            this.PrinterTaskList = new System.Windows.Forms.ListView();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.OrderCode = new System.Windows.Forms.ColumnHeader();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.PrintTaskFinishList = new System.Windows.Forms.ListView();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader16 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader17 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader18 = new System.Windows.Forms.ColumnHeader();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.BtnRefreshAddedPrinterList = new System.Windows.Forms.Button();
            this.BtnRefreshUsePrinterList = new System.Windows.Forms.Button();
            this.BtnDeletePrinter = new System.Windows.Forms.Button();
            this.BtnAddNewPrinter = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.PrinterList = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.状态 = new System.Windows.Forms.ColumnHeader();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.LocalPrinterList = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.PrinterTaskTimer = new System.Windows.Forms.Timer(this.components);
            this.MinIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.CMSList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.BtnOpenMain = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.CMSBtnExit = new System.Windows.Forms.ToolStripMenuItem();
            this.TimerLoadTask = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.CMSList.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnSetting,
            this.BtnGoShopUrl,
            this.帮助HToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(890, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // BtnSetting
            // 
            this.BtnSetting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnSystemSetting,
            this.toolStripMenuItem6,
            this.DHChenSetting,
            this.btnCleanChenData,
            this.toolStripMenuItem7,
            this.tsmBtnStartOnWindows,
            this.tsmBtnCancelStartWindows,
            this.toolStripMenuItem5,
            this.BtnShowPrintPreview,
            this.toolStripMenuItem2,
            this.tsmBtnClean,
            this.toolStripMenuItem8,
            this.BtnExit});
            this.BtnSetting.Name = "BtnSetting";
            this.BtnSetting.Size = new System.Drawing.Size(59, 21);
            this.BtnSetting.Text = "设置(&S)";
            // 
            // BtnSystemSetting
            // 
            this.BtnSystemSetting.Name = "BtnSystemSetting";
            this.BtnSystemSetting.Size = new System.Drawing.Size(160, 22);
            this.BtnSystemSetting.Text = "系统设置";
            this.BtnSystemSetting.Click += new System.EventHandler(this.BtnSystemSetting_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(157, 6);
            // 
            // DHChenSetting
            // 
            this.DHChenSetting.Name = "DHChenSetting";
            this.DHChenSetting.Size = new System.Drawing.Size(160, 22);
            this.DHChenSetting.Text = "电子称设置";
            this.DHChenSetting.Click += new System.EventHandler(this.DHChenSetting_Click);
            // 
            // btnCleanChenData
            // 
            this.btnCleanChenData.Name = "btnCleanChenData";
            this.btnCleanChenData.Size = new System.Drawing.Size(160, 22);
            this.btnCleanChenData.Text = "清空电子称设置";
            this.btnCleanChenData.Click += new System.EventHandler(this.btnCleanChenData_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(157, 6);
            // 
            // tsmBtnStartOnWindows
            // 
            this.tsmBtnStartOnWindows.Name = "tsmBtnStartOnWindows";
            this.tsmBtnStartOnWindows.Size = new System.Drawing.Size(160, 22);
            this.tsmBtnStartOnWindows.Text = "开机自启动";
            // 
            // tsmBtnCancelStartWindows
            // 
            this.tsmBtnCancelStartWindows.Name = "tsmBtnCancelStartWindows";
            this.tsmBtnCancelStartWindows.Size = new System.Drawing.Size(160, 22);
            this.tsmBtnCancelStartWindows.Text = "取消开机启动";
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(157, 6);
            // 
            // BtnShowPrintPreview
            // 
            this.BtnShowPrintPreview.Name = "BtnShowPrintPreview";
            this.BtnShowPrintPreview.Size = new System.Drawing.Size(160, 22);
            this.BtnShowPrintPreview.Text = "预览打印";
            this.BtnShowPrintPreview.Click += new System.EventHandler(this.BtnShowPrintPreview_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(157, 6);
            // 
            // tsmBtnClean
            // 
            this.tsmBtnClean.Name = "tsmBtnClean";
            this.tsmBtnClean.Size = new System.Drawing.Size(160, 22);
            this.tsmBtnClean.Text = "清除缓存";
            this.tsmBtnClean.Click += new System.EventHandler(this.tsmBtnClean_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(157, 6);
            // 
            // BtnExit
            // 
            this.BtnExit.Name = "BtnExit";
            this.BtnExit.Size = new System.Drawing.Size(160, 22);
            this.BtnExit.Text = "退出控制中心";
            this.BtnExit.Click += new System.EventHandler(this.BtnExit_Click);
            // 
            // BtnGoShopUrl
            // 
            this.BtnGoShopUrl.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnToAdmin,
            this.BtnToUI});
            this.BtnGoShopUrl.Name = "BtnGoShopUrl";
            this.BtnGoShopUrl.Size = new System.Drawing.Size(92, 21);
            this.BtnGoShopUrl.Text = "进入本店系统";
            // 
            // BtnToAdmin
            // 
            this.BtnToAdmin.Name = "BtnToAdmin";
            this.BtnToAdmin.Size = new System.Drawing.Size(172, 22);
            this.BtnToAdmin.Text = "进入后台管理平台";
            this.BtnToAdmin.Click += new System.EventHandler(this.BtnToAdmin_Click);
            // 
            // BtnToUI
            // 
            this.BtnToUI.Name = "BtnToUI";
            this.BtnToUI.Size = new System.Drawing.Size(172, 22);
            this.BtnToUI.Text = "进入系统前台";
            this.BtnToUI.Click += new System.EventHandler(this.BtnToUI_Click);
            // 
            // 帮助HToolStripMenuItem
            // 
            this.帮助HToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnHelp,
            this.BtnSupport,
            this.toolStripMenuItem3,
            this.BtnYiJian,
            this.toolStripMenuItem1,
            this.BtnAboutMe,
            this.BtnGoHongJuZi,
            this.下载最新版ToolStripMenuItem});
            this.帮助HToolStripMenuItem.Name = "帮助HToolStripMenuItem";
            this.帮助HToolStripMenuItem.Size = new System.Drawing.Size(61, 21);
            this.帮助HToolStripMenuItem.Text = "帮助(&H)";
            // 
            // BtnHelp
            // 
            this.BtnHelp.Name = "BtnHelp";
            this.BtnHelp.Size = new System.Drawing.Size(160, 22);
            this.BtnHelp.Text = "查看帮助";
            this.BtnHelp.Click += new System.EventHandler(this.BtnHelp_Click);
            // 
            // BtnSupport
            // 
            this.BtnSupport.Name = "BtnSupport";
            this.BtnSupport.Size = new System.Drawing.Size(160, 22);
            this.BtnSupport.Text = "需要技术支持";
            this.BtnSupport.Click += new System.EventHandler(this.BtnSupport_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(157, 6);
            // 
            // BtnYiJian
            // 
            this.BtnYiJian.Name = "BtnYiJian";
            this.BtnYiJian.Size = new System.Drawing.Size(160, 22);
            this.BtnYiJian.Text = "意见反馈";
            this.BtnYiJian.Click += new System.EventHandler(this.BtnYiJian_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(157, 6);
            // 
            // BtnAboutMe
            // 
            this.BtnAboutMe.Name = "BtnAboutMe";
            this.BtnAboutMe.Size = new System.Drawing.Size(160, 22);
            this.BtnAboutMe.Text = "关于点单星";
            this.BtnAboutMe.Click += new System.EventHandler(this.BtnAboutMe_Click);
            // 
            // BtnGoHongJuZi
            // 
            this.BtnGoHongJuZi.Name = "BtnGoHongJuZi";
            this.BtnGoHongJuZi.Size = new System.Drawing.Size(160, 22);
            this.BtnGoHongJuZi.Text = "关于红橘子科技";
            this.BtnGoHongJuZi.Click += new System.EventHandler(this.BtnGoHongJuZi_Click);
            // 
            // 下载最新版ToolStripMenuItem
            // 
            this.下载最新版ToolStripMenuItem.Name = "下载最新版ToolStripMenuItem";
            this.下载最新版ToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.下载最新版ToolStripMenuItem.Text = "下载最新版";
            this.下载最新版ToolStripMenuItem.Click += new System.EventHandler(this.下载最新版ToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.NetWorkStatus,
            this.toolStripStatusLabel2,
            this.PrintStatusLabel,
            this.toolStripStatusLabel3,
            this.CurShopName});
            this.statusStrip1.Location = new System.Drawing.Point(0, 425);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(890, 26);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(80, 21);
            this.toolStripStatusLabel1.Text = "服务器状态：";
            // 
            // NetWorkStatus
            // 
            this.NetWorkStatus.Name = "NetWorkStatus";
            this.NetWorkStatus.Size = new System.Drawing.Size(77, 21);
            this.NetWorkStatus.Text = "正在检测中...";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(68, 21);
            this.toolStripStatusLabel2.Text = "工作状态：";
            // 
            // PrintStatusLabel
            // 
            this.PrintStatusLabel.Name = "PrintStatusLabel";
            this.PrintStatusLabel.Size = new System.Drawing.Size(68, 21);
            this.PrintStatusLabel.Text = "等待打印中";
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(486, 21);
            this.toolStripStatusLabel3.Spring = true;
            // 
            // CurShopName
            // 
            this.CurShopName.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.CurShopName.Name = "CurShopName";
            this.CurShopName.Size = new System.Drawing.Size(96, 21);
            this.CurShopName.Text = "感谢您的使用！";
            this.CurShopName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CurShopName.ToolTipText = "进入官网";
            // 
            // TimerNetwork
            // 
            this.TimerNetwork.Enabled = true;
            this.TimerNetwork.Interval = 5000;
            this.TimerNetwork.Tick += new System.EventHandler(this.TimerNetwork_Tick);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(13, 29);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(865, 393);
            this.tabControl1.TabIndex = 4;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.PrinterTaskList);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(857, 367);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "当前打印机任务列表";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnOpenQianXiang);
            this.groupBox2.Controls.Add(this.BtnSound);
            this.groupBox2.Controls.Add(this.BtnDeleteTask);
            this.groupBox2.Controls.Add(this.BtnPausePrint);
            this.groupBox2.Controls.Add(this.BtnStartPrinting);
            this.groupBox2.Controls.Add(this.BtnRefreshTask);
            this.groupBox2.Location = new System.Drawing.Point(731, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(120, 358);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "操作区";
            // 
            // btnOpenQianXiang
            // 
            this.btnOpenQianXiang.Location = new System.Drawing.Point(7, 296);
            this.btnOpenQianXiang.Name = "btnOpenQianXiang";
            this.btnOpenQianXiang.Size = new System.Drawing.Size(109, 49);
            this.btnOpenQianXiang.TabIndex = 1;
            this.btnOpenQianXiang.Text = "打开钱箱";
            this.btnOpenQianXiang.UseVisualStyleBackColor = true;
            this.btnOpenQianXiang.Click += new System.EventHandler(this.btnOpenQianXiang_Click);
            // 
            // BtnSound
            // 
            this.BtnSound.Location = new System.Drawing.Point(4, 241);
            this.BtnSound.Name = "BtnSound";
            this.BtnSound.Size = new System.Drawing.Size(109, 49);
            this.BtnSound.TabIndex = 0;
            this.BtnSound.Text = "关闭声音提示";
            this.BtnSound.UseVisualStyleBackColor = true;
            this.BtnSound.Click += new System.EventHandler(this.BtnSound_Click);
            // 
            // BtnDeleteTask
            // 
            this.BtnDeleteTask.Location = new System.Drawing.Point(5, 186);
            this.BtnDeleteTask.Name = "BtnDeleteTask";
            this.BtnDeleteTask.Size = new System.Drawing.Size(109, 49);
            this.BtnDeleteTask.TabIndex = 0;
            this.BtnDeleteTask.Text = "删除打印任务";
            this.BtnDeleteTask.UseVisualStyleBackColor = true;
            this.BtnDeleteTask.Click += new System.EventHandler(this.BtnDeleteTask_Click);
            // 
            // BtnPausePrint
            // 
            this.BtnPausePrint.Location = new System.Drawing.Point(7, 130);
            this.BtnPausePrint.Name = "BtnPausePrint";
            this.BtnPausePrint.Size = new System.Drawing.Size(107, 50);
            this.BtnPausePrint.TabIndex = 0;
            this.BtnPausePrint.Text = "暂停打印";
            this.BtnPausePrint.UseVisualStyleBackColor = true;
            this.BtnPausePrint.Click += new System.EventHandler(this.BtnPausePrint_Click);
            // 
            // BtnStartPrinting
            // 
            this.BtnStartPrinting.Location = new System.Drawing.Point(5, 79);
            this.BtnStartPrinting.Name = "BtnStartPrinting";
            this.BtnStartPrinting.Size = new System.Drawing.Size(108, 45);
            this.BtnStartPrinting.TabIndex = 0;
            this.BtnStartPrinting.Text = "开始打印";
            this.BtnStartPrinting.UseVisualStyleBackColor = true;
            this.BtnStartPrinting.Click += new System.EventHandler(this.BtnStartPrinting_Click);
            // 
            // BtnRefreshTask
            // 
            this.BtnRefreshTask.Location = new System.Drawing.Point(7, 21);
            this.BtnRefreshTask.Name = "BtnRefreshTask";
            this.BtnRefreshTask.Size = new System.Drawing.Size(108, 52);
            this.BtnRefreshTask.TabIndex = 0;
            this.BtnRefreshTask.Text = "刷新重打任务";
            this.BtnRefreshTask.UseVisualStyleBackColor = true;
            this.BtnRefreshTask.Click += new System.EventHandler(this.BtnRefreshTask_Click);
            // 
            // PrinterTaskList
            // 
            this.PrinterTaskList.CheckBoxes = true;
            this.PrinterTaskList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader4,
            this.columnHeader9,
            this.columnHeader10,
            this.columnHeader1,
            this.OrderCode});
            this.PrinterTaskList.FullRowSelect = true;
            this.PrinterTaskList.GridLines = true;
            this.PrinterTaskList.HideSelection = false;
            this.PrinterTaskList.Location = new System.Drawing.Point(3, 3);
            this.PrinterTaskList.Name = "PrinterTaskList";
            this.PrinterTaskList.Size = new System.Drawing.Size(710, 358);
            this.PrinterTaskList.TabIndex = 3;
            this.PrinterTaskList.UseCompatibleStateImageBehavior = false;
            this.PrinterTaskList.View = System.Windows.Forms.View.Details;
            this.PrinterTaskList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.PrinterTaskList_ItemSelectionChanged);
            this.PrinterTaskList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PrinterTaskList_MouseDoubleClick);
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "序号";
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "打印机位";
            this.columnHeader7.Width = 111;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "桌号";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "打印类别";
            this.columnHeader4.Width = 125;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "份数";
            this.columnHeader9.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader9.Width = 42;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "状态";
            this.columnHeader10.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader10.Width = 55;
            // 
            // columnHeader1
            // 
            this.columnHeader1.DisplayIndex = 7;
            this.columnHeader1.Text = "打印机地址";
            this.columnHeader1.Width = 200;
            // 
            // OrderCode
            // 
            this.OrderCode.DisplayIndex = 6;
            this.OrderCode.Text = "订单编号";
            this.OrderCode.Width = 95;
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage3.Controls.Add(this.PrintTaskFinishList);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(857, 367);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "本次打印完成任务";
            // 
            // PrintTaskFinishList
            // 
            this.PrintTaskFinishList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader11,
            this.columnHeader12,
            this.columnHeader13,
            this.columnHeader14,
            this.columnHeader15,
            this.columnHeader16,
            this.columnHeader17,
            this.columnHeader18});
            this.PrintTaskFinishList.FullRowSelect = true;
            this.PrintTaskFinishList.GridLines = true;
            this.PrintTaskFinishList.HideSelection = false;
            this.PrintTaskFinishList.Location = new System.Drawing.Point(3, 3);
            this.PrintTaskFinishList.Name = "PrintTaskFinishList";
            this.PrintTaskFinishList.Size = new System.Drawing.Size(851, 361);
            this.PrintTaskFinishList.TabIndex = 4;
            this.PrintTaskFinishList.UseCompatibleStateImageBehavior = false;
            this.PrintTaskFinishList.View = System.Windows.Forms.View.Details;
            this.PrintTaskFinishList.DoubleClick += new System.EventHandler(this.PrintTaskFinishList_DoubleClick);
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "序号";
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "打印机位";
            this.columnHeader12.Width = 111;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "桌号";
            // 
            // columnHeader14
            // 
            this.columnHeader14.Text = "打印类别";
            this.columnHeader14.Width = 125;
            // 
            // columnHeader15
            // 
            this.columnHeader15.Text = "份数";
            this.columnHeader15.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader15.Width = 42;
            // 
            // columnHeader16
            // 
            this.columnHeader16.Text = "状态";
            this.columnHeader16.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader16.Width = 55;
            // 
            // columnHeader17
            // 
            this.columnHeader17.DisplayIndex = 7;
            this.columnHeader17.Text = "打印机地址";
            this.columnHeader17.Width = 200;
            // 
            // columnHeader18
            // 
            this.columnHeader18.DisplayIndex = 6;
            this.columnHeader18.Text = "订单编号";
            this.columnHeader18.Width = 95;
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.BtnRefreshAddedPrinterList);
            this.tabPage2.Controls.Add(this.BtnRefreshUsePrinterList);
            this.tabPage2.Controls.Add(this.BtnDeletePrinter);
            this.tabPage2.Controls.Add(this.BtnAddNewPrinter);
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(857, 367);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "可用打印机列表";
            // 
            // BtnRefreshAddedPrinterList
            // 
            this.BtnRefreshAddedPrinterList.Location = new System.Drawing.Point(373, 194);
            this.BtnRefreshAddedPrinterList.Name = "BtnRefreshAddedPrinterList";
            this.BtnRefreshAddedPrinterList.Size = new System.Drawing.Size(93, 51);
            this.BtnRefreshAddedPrinterList.TabIndex = 6;
            this.BtnRefreshAddedPrinterList.Text = "刷新已添加打印机列表";
            this.BtnRefreshAddedPrinterList.UseVisualStyleBackColor = true;
            this.BtnRefreshAddedPrinterList.Click += new System.EventHandler(this.BtnRefreshAddedPrinterList_Click);
            // 
            // BtnRefreshUsePrinterList
            // 
            this.BtnRefreshUsePrinterList.Location = new System.Drawing.Point(373, 126);
            this.BtnRefreshUsePrinterList.Name = "BtnRefreshUsePrinterList";
            this.BtnRefreshUsePrinterList.Size = new System.Drawing.Size(93, 53);
            this.BtnRefreshUsePrinterList.TabIndex = 6;
            this.BtnRefreshUsePrinterList.Text = "刷新可添加打印机列表";
            this.BtnRefreshUsePrinterList.UseVisualStyleBackColor = true;
            this.BtnRefreshUsePrinterList.Click += new System.EventHandler(this.BtnRefreshUsePrinterList_Click);
            // 
            // BtnDeletePrinter
            // 
            this.BtnDeletePrinter.Location = new System.Drawing.Point(373, 267);
            this.BtnDeletePrinter.Name = "BtnDeletePrinter";
            this.BtnDeletePrinter.Size = new System.Drawing.Size(93, 53);
            this.BtnDeletePrinter.TabIndex = 6;
            this.BtnDeletePrinter.Text = "<<<";
            this.BtnDeletePrinter.UseVisualStyleBackColor = true;
            this.BtnDeletePrinter.Click += new System.EventHandler(this.BtnDeletePrinter_Click);
            // 
            // BtnAddNewPrinter
            // 
            this.BtnAddNewPrinter.Location = new System.Drawing.Point(373, 55);
            this.BtnAddNewPrinter.Name = "BtnAddNewPrinter";
            this.BtnAddNewPrinter.Size = new System.Drawing.Size(93, 48);
            this.BtnAddNewPrinter.TabIndex = 6;
            this.BtnAddNewPrinter.Text = ">>>";
            this.BtnAddNewPrinter.UseVisualStyleBackColor = true;
            this.BtnAddNewPrinter.Click += new System.EventHandler(this.BtnAddNewPrinter_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.PrinterList);
            this.groupBox3.Location = new System.Drawing.Point(472, 7);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(379, 354);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "已添加打印机";
            // 
            // PrinterList
            // 
            this.PrinterList.CheckBoxes = true;
            this.PrinterList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader5,
            this.状态});
            this.PrinterList.FullRowSelect = true;
            this.PrinterList.GridLines = true;
            this.PrinterList.HideSelection = false;
            this.PrinterList.Location = new System.Drawing.Point(6, 17);
            this.PrinterList.Name = "PrinterList";
            this.PrinterList.Size = new System.Drawing.Size(367, 337);
            this.PrinterList.TabIndex = 4;
            this.PrinterList.UseCompatibleStateImageBehavior = false;
            this.PrinterList.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "简称";
            this.columnHeader3.Width = 136;
            // 
            // columnHeader5
            // 
            this.columnHeader5.DisplayIndex = 2;
            this.columnHeader5.Text = "对应打印机";
            this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader5.Width = 150;
            // 
            // 状态
            // 
            this.状态.DisplayIndex = 1;
            this.状态.Text = "状态";
            this.状态.Width = 63;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.LocalPrinterList);
            this.groupBox1.Location = new System.Drawing.Point(7, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(360, 354);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "可添加打印机";
            // 
            // LocalPrinterList
            // 
            this.LocalPrinterList.CheckBoxes = true;
            this.LocalPrinterList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.LocalPrinterList.FullRowSelect = true;
            this.LocalPrinterList.GridLines = true;
            this.LocalPrinterList.HideSelection = false;
            this.LocalPrinterList.Location = new System.Drawing.Point(6, 17);
            this.LocalPrinterList.Name = "LocalPrinterList";
            this.LocalPrinterList.Size = new System.Drawing.Size(348, 331);
            this.LocalPrinterList.TabIndex = 5;
            this.LocalPrinterList.UseCompatibleStateImageBehavior = false;
            this.LocalPrinterList.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "打印机名称";
            this.columnHeader2.Width = 344;
            // 
            // PrinterTaskTimer
            // 
            this.PrinterTaskTimer.Enabled = true;
            this.PrinterTaskTimer.Interval = 800;
            this.PrinterTaskTimer.Tick += new System.EventHandler(this.PrinterTaskTimer_Tick);
            // 
            // MinIcon
            // 
            this.MinIcon.BalloonTipText = "您也可以在这边找到我哦～";
            this.MinIcon.BalloonTipTitle = "友好提示";
            this.MinIcon.ContextMenuStrip = this.CMSList;
            this.MinIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("MinIcon.Icon")));
            this.MinIcon.Text = "点单星云打印系统V4.0";
            this.MinIcon.Visible = true;
            this.MinIcon.DoubleClick += new System.EventHandler(this.MinIcon_DoubleClick);
            this.MinIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MinIcon_MouseDoubleClick);
            // 
            // CMSList
            // 
            this.CMSList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnOpenMain,
            this.toolStripMenuItem4,
            this.CMSBtnExit});
            this.CMSList.Name = "CMSList";
            this.CMSList.Size = new System.Drawing.Size(149, 54);
            // 
            // BtnOpenMain
            // 
            this.BtnOpenMain.Name = "BtnOpenMain";
            this.BtnOpenMain.Size = new System.Drawing.Size(148, 22);
            this.BtnOpenMain.Text = "打开主面板";
            this.BtnOpenMain.Click += new System.EventHandler(this.BtnOpenMain_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(145, 6);
            // 
            // CMSBtnExit
            // 
            this.CMSBtnExit.Name = "CMSBtnExit";
            this.CMSBtnExit.Size = new System.Drawing.Size(148, 22);
            this.CMSBtnExit.Text = "退出控制中心";
            this.CMSBtnExit.Click += new System.EventHandler(this.CMSBtnExit_Click);
            // 
            // TimerLoadTask
            // 
            this.TimerLoadTask.Enabled = true;
            this.TimerLoadTask.Interval = 1000;
            this.TimerLoadTask.Tick += new System.EventHandler(this.TimerLoadTask_Tick);
            // 
            // BelleRelMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(890, 451);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "BelleRelMainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "点单星云打印系统";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BelleRelMainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BelleRelMainForm_FormClosed);
            this.Load += new System.EventHandler(this.BelleRelMainForm_Load);
            this.SizeChanged += new System.EventHandler(this.BelleRelMainForm_SizeChanged);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.CMSList.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

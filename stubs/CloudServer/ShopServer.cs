// Stand-in for the shop's cloud server, for running and testing the client: the HTTP calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;

namespace CloudServer
{
    public class ShopServer
    {
        public List<string> Log = new List<string>();
        public List<ServerTask> Tasks;
        public List<ServerPrinter> Printers;
        public List<ServerOrder> Orders;
        public List<string> ChenRows = new List<string>();
        public List<string> JsonErrors = new List<string>();

        readonly Shop shop;
        readonly List<string> categories;
        readonly List<Goods> goods;
        HttpListener listener;
        string baseUrl;
        byte[] qrJpeg;

        public ShopServer(string seedFile)
        {
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedFile, Encoding.UTF8));
            shop = seed.Shop;
            Printers = seed.Printers;
            Tasks = seed.Tasks;
            Orders = seed.Orders;
            categories = seed.Categories;
            goods = seed.Goods;
            foreach (var p in Printers) p.SetStatus(p.Status);
            foreach (var t in Tasks) { t.SetStatus(t.Status); FillTask(t); }
        }

        public void Start(int port)
        {
            baseUrl = "http://127.0.0.1:" + port + "/";
            qrJpeg = DrawQr(shop.ShopDomain);
            listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "ShopServer" }.Start();
        }

        public void Stop()
        {
            try { listener?.Stop(); listener?.Close(); } catch (ObjectDisposedException) { }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception ex) { Console.WriteLine("error: " + ex); }
                finally { ctx.Response.Close(); }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string path = Regex.Replace(req.Url.AbsolutePath, "/+", "/").Trim('/').ToLowerInvariant();
            string raw = req.RawUrl.Contains("?") ? req.RawUrl.Substring(req.RawUrl.IndexOf('?') + 1) : "";
            if (raw.Any(c => c > 0x7f) && raw.All(c => c <= 0xff)) // unescaped UTF-8 bytes read as Latin-1
                raw = Encoding.UTF8.GetString(Encoding.GetEncoding(28591).GetBytes(raw));
            var q = HttpUtility.ParseQueryString(raw, Encoding.UTF8);
            if (req.HasEntityBody)
            {
                string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                var form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
                foreach (string k in form.AllKeys.Where(k => k != null)) q.Set(k, form[k]);
            }

            if (path == "static/shop-wxqr.jpg")
            {
                Reply(ctx, 200, "image/jpeg", qrJpeg, path, q, "jpeg " + qrJpeg.Length + " bytes");
                return;
            }
            string answer;
            int code = 200;
            lock (this)
            {
                if (!Calls.ContainsKey(path)) { code = 404; answer = "404 Not Found: /" + path; }
                else if (q["key"] != shop.Key) answer = "Permission denied!";
                else
                {
                    try { answer = Calls[path](this, q); }
                    catch (Exception ex) when (ex is JsonException || ex is InvalidCastException) { answer = Refuse("参数错误"); }
                }
            }
            Reply(ctx, code, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(answer), path, q, answer);
        }

        void Reply(HttpListenerContext ctx, int code, string type, byte[] bytes, string path, NameValueCollection q, string shortAnswer)
        {
            string ps = string.Join("&", q.AllKeys.Select(k => k + "=" + q[k]));
            string line = "/" + path + " " + Cut(ps, 120) + " -> " + Cut(shortAnswer, 80);
            lock (Log) Log.Add(line);
            Console.WriteLine(line);
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static string Cut(string s, int n) { return s.Length > n ? s.Substring(0, n) + "..." : s; }

        static readonly Dictionary<string, Func<ShopServer, NameValueCollection, string>> Calls =
            new Dictionary<string, Func<ShopServer, NameValueCollection, string>>
        {
            { "index", (s, q) => s.Index() },
            { "printertask/getlist", (s, q) => s.GetTasks(Ids(q["pids"]), q["all"] == "1") },
            { "printertask/updatestatus", (s, q) => s.UpdateTasks(Ids(q["doneids"]), Ids(q["errids"])) },
            { "printertask/delete", (s, q) => s.DeleteTasks(Ids(q["ids"])) },
            { "printertask/updatejsonerror", (s, q) => { s.JsonErrors.Add(q["msg"] + " | " + q["json"]); return "success"; } },
            { "printer/getlist", (s, q) => s.Printers.Count == 0 ? "empty"
                : JsonConvert.SerializeObject(s.Printers.ToDictionary(p => p.Id.ToString())) },
            { "printer/post", (s, q) => s.AddPrinters(JArray.Parse(q["data"] ?? "[]")) },
            { "printer/delete", (s, q) => s.DeletePrinters(JArray.Parse(q["data"] ?? "[]")) },
            { "printer/astatus", (s, q) => s.SetPrinterStatus(Ids(q["ids"]), Ids(q["status"])) },
            { "order/scaner", (s, q) => s.Verify(q["data"] ?? "") },
            { "goodscategory/index", (s, q) => s.categories.Count == 0 ? "empty"
                : JsonConvert.SerializeObject(s.categories.Select(c => new { Name = c })) },
            { "goods/getplu", (s, q) => s.Plu(q["cat"] ?? "", q["plu"]) },
            { "goods/postchendata", (s, q) => s.StoreChen(q["data"] ?? "") },
        };

        static List<int> Ids(string list)
        {
            return (list ?? "").Split(',').Select(x => int.TryParse(x.Trim(), out int i) ? (int?)i : null)
                .Where(i => i != null).Select(i => i.Value).ToList();
        }

        static string Refuse(string message)
        {
            return JsonConvert.SerializeObject(new { rs = false, message });
        }

        string Index()
        {
            var data = new
            {
                ShopName = shop.Name, ShopId = shop.Id, QRFile = baseUrl + "static/shop-wxqr.jpg",
                shop.NeedUpdate, shop.Version, shop.UpdateUrl,
                CheckUrls = new[] { baseUrl.Substring(7).TrimEnd('/') }, APIDomain = baseUrl,
                shop.ShopDomain, shop.ShopAdminDomain
            };
            return JsonConvert.SerializeObject(new { rs = true, data = JsonConvert.SerializeObject(data) });
        }

        string GetTasks(List<int> pids, bool all)
        {
            var list = Tasks.Where(t => !t.Deleted && !t.Done && (pids.Count == 0 || pids.Contains(t.PrinterId))
                && (all || !t.HandedOut)).ToList();
            foreach (var t in list)
            {
                t.HandedOut = true;
                if (all) { t.Errored = false; t.SetStatus(2); }
            }
            return list.Count == 0 ? "empty" : JsonConvert.SerializeObject(list);
        }

        string UpdateTasks(List<int> done, List<int> err)
        {
            foreach (var t in Tasks.Where(t => done.Contains(t.Id))) { t.Done = true; t.SetStatus(4); }
            foreach (var t in Tasks.Where(t => err.Contains(t.Id))) { t.Errored = true; t.SetStatus(6); }
            return "success";
        }

        string DeleteTasks(List<int> ids)
        {
            foreach (var t in Tasks.Where(t => ids.Contains(t.Id))) t.Deleted = true;
            return "success";
        }

        string AddPrinters(JArray data)
        {
            var ids = new List<int>();
            foreach (JArray row in data)
            {
                var p = new ServerPrinter
                {
                    Id = Printers.Count == 0 ? 1 : Printers.Max(x => x.Id) + 1,
                    Name = (string)row[0], PrinterName = row.Count > 1 ? (string)row[1] : (string)row[0]
                };
                p.SetStatus(row.Count > 2 && int.TryParse((string)row[2], out int st) ? st : 0);
                Printers.Add(p);
                ids.Add(p.Id);
            }
            return "success-" + string.Join(",", ids);
        }

        string DeletePrinters(JArray data)
        {
            var names = data.Select(row => (string)row[0]).ToList();
            Printers.RemoveAll(p => names.Contains(p.PrinterName));
            return "success";
        }

        string SetPrinterStatus(List<int> ids, List<int> status)
        {
            for (int i = 0; i < ids.Count && i < status.Count; i++)
                Printers.FirstOrDefault(p => p.Id == ids[i])?.SetStatus(status[i]);
            return "success";
        }

        string Verify(string data)
        {
            var m = Regex.Match(data.ToLowerInvariant().Replace("-", "_"), @"qr__\.(\d+)\.(\d+)");
            var order = m.Success && m.Groups[1].Value == shop.Id
                ? Orders.FirstOrDefault(o => o.Id.ToString() == m.Groups[2].Value) : null;
            if (order == null) return Refuse("订单不存在");
            if (order.Verified) return Refuse("该订单已核销");
            order.Verified = true;
            return "{\"rs\":true}";
        }

        string Plu(string cat, string plu)
        {
            if (!int.TryParse(plu, out int format) || format < 1 || format > 10) return Refuse("未知的数据格式");
            var list = goods.Where(g => cat == "全部分类" || cat == "" || g.Category == cat).OrderBy(g => g.Plu).ToList();
            if (list.Count == 0) return "empty";
            var text = new StringBuilder();
            foreach (var g in list)
            {
                if (format == 3)
                    text.Append(string.Join("\t", g.Plu, g.Code, g.Name, (int)(g.Price * 100), g.Unit));
                else
                    text.Append(string.Join(",", g.Plu, g.Code, g.Name, Money(g.Price), g.Unit));
                text.Append("\r\n");
            }
            return JsonConvert.SerializeObject(new { rs = true, data = text.ToString() });
        }

        string StoreChen(string data)
        {
            var rows = data.Split('|').Select(r => r.Trim()).Where(r => r != "").ToList();
            if (rows.Count == 0) return Refuse("没有数据");
            ChenRows.AddRange(rows);
            return "{\"rs\":true}";
        }

        static string Money(decimal d) { return d.ToString("0.00", CultureInfo.InvariantCulture); }

        // A task's page is drawn from its order: a receipt for a ticket printer, centred one-line text rows for a
        // serial or LPT printer (the client writes each row's text field), a label for a label printer.
        void FillTask(ServerTask t)
        {
            var order = Orders.First(o => o.Id == t.OrderId);
            var printer = Printers.FirstOrDefault(p => p.Id == t.PrinterId);
            int type = printer?.Type ?? 1;
            t.ZhuoHao = order.ZhuoHao;
            t.OrderName = order.Code;
            t.PrinterName = printer?.PrinterName ?? "未知打印机";
            string code = "QR--." + shop.Id + "." + order.Id, url = shop.ShopDomain + "order/" + code;
            var items = order.Items.Select(i => new { i.Qty, G = goods.First(g => g.Code == i.Code) }).ToList();
            if (type >= 7 && type <= 10)
            {
                var first = items[0];
                t.Content = JsonConvert.SerializeObject(new
                {
                    Title = t.PrintTypeName, PageWidth = 60, PageHeight = 40, PrinterType = type,
                    Content = new[] {
                        Row(shop.Name, "黑体", 12, true, "text", 1),
                        Row(first.G.Name + " x" + first.Qty + " " + Money(first.G.Price) + "元", "宋体", 12, false, "text", 1),
                        Row("桌号" + order.ZhuoHao + " 单号" + order.Code, "宋体", 10, false, "text", 1),
                        Row(order.Code, "宋体", 10, false, "barcode", 1),
                        Row(url, "宋体", 10, false, "qrcode", 1) },
                    Footer = new string[0]
                });
                return;
            }
            if (type == 5 || type == 6)
            {
                var lines = new List<string> { shop.Name + " " + t.PrintTypeName, "桌号:" + order.ZhuoHao + " 单号:" + order.Code };
                lines.AddRange(items.Select(i => i.G.Name + " " + i.Qty + i.G.Unit + " " + Money(i.G.Price * i.Qty)));
                lines.Add("合计:" + Money(items.Sum(i => i.G.Price * i.Qty)));
                lines.Add(code);
                t.Content = JsonConvert.SerializeObject(new
                {
                    Title = t.PrintTypeName, PageWidth = 300, PageHeight = 1100, PrinterType = type, PointY = 10f, SubY = 6f,
                    Content = lines.Select(l => Row(l, "宋体", 12, false, "text", 2)), Footer = new string[0]
                });
                return;
            }
            var rows = new List<string> {
                Row(shop.Name + " " + t.PrintTypeName, "黑体", 14, true, "text", 2),
                Row("50$1$桌号:" + order.ZhuoHao + ",50$2$单号:" + order.Code, "宋体", 10, false, "text", 1),
                Row("40$1$菜品,20$3$数量,40$2$金额", "宋体", 12, false, "text", 1) };
            foreach (var i in items)
                rows.Add(Row("40$1$" + i.G.Name + ",20$3$" + i.Qty + i.G.Unit + ",40$2$" + Money(i.G.Price * i.Qty),
                    "宋体", 12, false, "text", 1));
            rows.Add(Row(code, "宋体", 12, false, "qrcode", 2));
            rows.Add(Row("50$1$合计,50$2$" + Money(items.Sum(i => i.G.Price * i.Qty)), "黑体", 12, true, "text", 1));
            t.Content = JsonConvert.SerializeObject(new
            {
                Title = t.PrintTypeName, PageWidth = 300, PageHeight = 1100, PrinterType = type,
                StartX = 10f, PointY = 10f, SubY = 6f, LineHeight = 10f, HasQr = 2, QrWidth = 300.0, QrHeight = 300.0,
                Content = rows,
                Footer = new[] { Row("谢谢惠顾，欢迎再次光临", "宋体", 10, false, "text", 2), Row(shop.ShopDomain, "宋体", 9, false, "text", 2) }
            });
        }

        static string Row(string text, string font, int size, bool bold, string kind, int centre)
        {
            return string.Join("|", text, font, size, bold ? "true" : "false", kind, centre);
        }

        static byte[] DrawQr(string text)
        {
            using (var gen = new QRCodeGenerator())
            using (var data = gen.CreateQrCode(text, QRCodeGenerator.ECCLevel.M))
            using (var bmp = new QRCode(data).GetGraphic(8))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }
    }
}

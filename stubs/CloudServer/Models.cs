// Stand-in for the shop's cloud server, for running and testing the client: the shop's records.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CloudServer
{
    public class ServerTask
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ZhuoHao { get; set; }
        public string PrintTypeName { get; set; }
        public int Number { get; set; } = 1;
        public int Status { get; set; } = 2;
        public string StatusName { get; set; } = "等待打印";
        public int PrinterId { get; set; }
        public string PrinterName { get; set; }
        public string OrderName { get; set; }
        public float PaddingRight { get; set; }
        public string Content { get; set; }
        public int OrderId { get; set; }   // read from the seed, not sent
        public bool ShouldSerializeOrderId() { return false; }
        [JsonIgnore] public bool HandedOut, Done, Errored, Deleted;

        public void SetStatus(int status)
        {
            Status = status;
            StatusName = Names[status];
        }

        static readonly string[] Names = { "", "排队中", "等待打印", "正在打印", "打印完成", "已读取", "打印出错" };
    }

    public class ServerPrinter
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string PrinterName { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; } = "正常";
        public int Type { get; set; } = 1;
        public string ComName { get; set; } = "";
        public int Rate { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Gap { get; set; }
        public string Style { get; set; } = "";

        public void SetStatus(int status)
        {
            Status = status;
            StatusName = status >= 0 && status < Names.Length ? Names[status] : "未知";
        }

        static readonly string[] Names = { "正常", "打印中", "出错", "警告", "脱机" };
    }

    public class OrderItem
    {
        public string Code { get; set; }
        public int Qty { get; set; }
    }

    public class ServerOrder
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string ZhuoHao { get; set; }
        public bool Verified { get; set; }
        public List<OrderItem> Items { get; set; } = new List<OrderItem>();
    }

    public class Goods
    {
        public int Plu { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string Unit { get; set; }
        public string Category { get; set; }
    }

    public class Shop
    {
        public string Name, Id, Key, Version, UpdateUrl, ShopDomain, ShopAdminDomain;
        public int NeedUpdate = 1;
    }

    public class Seed
    {
        public Shop Shop;
        public List<ServerPrinter> Printers = new List<ServerPrinter>();
        public List<ServerTask> Tasks = new List<ServerTask>();
        public List<ServerOrder> Orders = new List<ServerOrder>();
        public List<string> Categories = new List<string>();
        public List<Goods> Goods = new List<Goods>();
    }
}

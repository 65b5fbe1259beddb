// Replacement for the shop's SOAP back end: its data. The seed (seed.json) gives customers, groups,
// products and ledger entries; orders and password changes live in memory while the server runs.
using System.Text.Json;
using PelbeLia.Models;

namespace PelbeLia.SoapServer
{
    public class Customer
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string UserCode { get; set; }
    }

    public class LedgerEntry
    {
        public string UserCode { get; set; }
        public int DaysAgo { get; set; }
        public string Nghiepvu { get; set; }
        public string SoPhieu { get; set; }
        public double Muahang { get; set; }
        public double Thanhtoan { get; set; }
        public double Trahang { get; set; }
        public string Ghichu { get; set; }
    }

    public class StoredOrder
    {
        public PO Head { get; set; }
        /// <summary>Status code that ListPO's iStat selects; a new order is 0, "Đơn hàng mới".</summary>
        public int Status { get; set; }
        public string UserCode { get; set; }
        public string Address { get; set; }
        public string Pos { get; set; }
        public byte[] Img { get; set; }
        public Item[] Lines { get; set; }
    }

    public class ShopData
    {
        public List<Customer> Customers { get; set; }
        public List<Item> Groups { get; set; }
        public List<Item> Products { get; set; }
        public List<LedgerEntry> Ledger { get; set; }

        /// <summary>Day from which the ledger's DaysAgo count back.</summary>
        public DateTime Today { get; set; }

        public List<StoredOrder> Orders { get; } = new List<StoredOrder>();

        public static ShopData FromSeed(DateTime today)
        {
            using var stream = typeof(ShopData).Assembly.GetManifestResourceStream("seed.json");
            var data = JsonSerializer.Deserialize<ShopData>(stream);
            data.Today = today;
            return data;
        }
    }
}

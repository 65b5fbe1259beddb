// Replacement for the shop's SOAP back end: the operations of the contract in src/WebService,
// worked out from what the app sends and reads.
using System.Globalization;
using PelbeLia.Models;
using PelbeLia.WebService;

namespace PelbeLia.SoapServer
{
    public class ShopService : IShopService
    {
        const int PageSize = 20;
        static readonly CultureInfo Vietnamese = new CultureInfo("vi-VN");
        readonly ShopData _data;

        public ShopService(ShopData data)
        {
            _data = data;
        }

        Customer FindCustomer(string userCode)
        {
            return _data.Customers.FirstOrDefault(c => c.UserCode == userCode);
        }

        public Task<MSecUser> Login(string userId, string pwd)
        {
            lock (_data)
            {
                var customer = _data.Customers.FirstOrDefault(c => c.Login == userId && c.Password == pwd);
                return Task.FromResult(new MSecUser { UserCode = customer?.UserCode ?? "" });
            }
        }

        public Task<bool> ChangePwdLogIn(string ObjID, string pwd)
        {
            lock (_data)
            {
                var customer = FindCustomer(ObjID);
                if (customer == null)
                    return Task.FromResult(false);
                customer.Password = pwd;
                return Task.FromResult(true);
            }
        }

        public Task<Item[]> DanhsachNhomhang()
        {
            return Task.FromResult(_data.Groups.Select(g => new Item { Id = g.Id, Name = g.Name }).ToArray());
        }

        public Task<Item[]> DanhsachHanghoa(string ObjectId, string MaNhom, int Index, string Search, bool FilterPrice, double PriceMin, double PriceMax)
        {
            var rows = _data.Products.Where(p =>
                (string.IsNullOrEmpty(MaNhom) || p.Group_ID == MaNhom)
                && (string.IsNullOrEmpty(Search) || p.Name.Contains(Search, StringComparison.CurrentCultureIgnoreCase))
                && (!FilterPrice || (PriceMin <= p.Price && p.Price <= PriceMax)));
            return Task.FromResult(rows.Skip(Index).Take(PageSize).ToArray());
        }

        // img comes as base64Binary; SoapCore would read it empty if the contract gave it an XmlElement attribute.
        public Task<bool> savePurchaseOrder(string Object_ID, string Note, Item[] lstItem, string Address, string Pos, byte[] img)
        {
            lock (_data)
            {
                if (FindCustomer(Object_ID) == null || lstItem == null || lstItem.Length == 0)
                    return Task.FromResult(false);
                var head = new PO
                {
                    NumberID = "DH" + (_data.Orders.Count + 1).ToString("000000"),
                    dtDate = DateTime.Now,
                    Total = lstItem.Sum(i => i.PriceSelect * i.Qty),
                    Stat = "Đơn hàng mới",
                    StDuyet = "Chờ duyệt",
                    Duyet = false,
                    Note = Note
                };
                _data.Orders.Add(new StoredOrder { Head = head, UserCode = Object_ID, Address = Address, Pos = Pos, Img = img, Lines = lstItem });
                return Task.FromResult(true);
            }
        }

        public Task<PO[]> ListPO(string ObjID, DateTime fromDate, DateTime toDate, int iStat)
        {
            lock (_data)
            {
                var rows = _data.Orders
                    .Where(o => o.UserCode == ObjID && o.Head.dtDate.Date >= fromDate.Date && o.Head.dtDate.Date <= toDate.Date)
                    .Where(o => iStat == -1 || o.Status == iStat)
                    .OrderByDescending(o => o.Head.dtDate)
                    .Select(o => o.Head);
                return Task.FromResult(rows.ToArray());
            }
        }

        public Task<Item[]> PODetail(string NumberID)
        {
            lock (_data)
            {
                var order = _data.Orders.FirstOrDefault(o => o.Head.NumberID == NumberID);
                var lines = order?.Lines ?? new Item[0];
                return Task.FromResult(lines.Select(l => new Item
                {
                    Id = l.Id,
                    Name = l.Name,
                    Unit = l.UnitSelect,
                    Price = l.PriceSelect,
                    Qty = l.Qty,
                    Total = l.PriceSelect * l.Qty
                }).ToArray());
            }
        }

        public Task<Models.CongNo[]> Chitietcongno(string ObjID, DateTime fromDate, DateTime toDate)
        {
            var rows = new List<Models.CongNo>();
            double balance = 0;
            foreach (var entry in _data.Ledger.Where(e => e.UserCode == ObjID).OrderByDescending(e => e.DaysAgo))
            {
                var day = _data.Today.AddDays(-entry.DaysAgo);
                balance += entry.Muahang - entry.Thanhtoan - entry.Trahang;
                if (day < fromDate.Date || day > toDate.Date)
                    continue;
                rows.Add(new Models.CongNo
                {
                    Nghiepvu = entry.Nghiepvu,
                    SoPhieu = entry.SoPhieu,
                    Ngay = day.ToString("dd-MM-yyyy"),
                    Muahang = entry.Muahang.ToString("N0", Vietnamese),
                    Thanhtoan = entry.Thanhtoan.ToString("N0", Vietnamese),
                    Trahang = entry.Trahang.ToString("N0", Vietnamese),
                    Cuoiky = balance.ToString("N0", Vietnamese),
                    Ghichu = entry.Ghichu
                });
            }
            return Task.FromResult(rows.ToArray());
        }
    }
}

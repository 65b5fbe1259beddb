/*
 * Declares the asynchronous back-end calls the app depends on: login, item groups and paged item
 * lists, order saving, password change, order lists and detail, and CongNo records over a date
 * range.
 */
using PelbeLia.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace PelbeLia
{
    public interface ISoapService
    {
        Task<MSecUser> Login(string userId, string pwd);


        Task<List<Item>> DanhsachNhomhang();

        /// <summary>
        /// Index is a start offset into the results; SearchViewModel passes its current list length
        /// here to fetch the next page.
        /// </summary>
        Task<ObservableCollection<Item>> DanhsachHanghoa(string ObjectId, string MaNhom, int Index, string Search, bool FilterPrice, double PriceMin, double PriceMax);

        Task<bool> savePurchaseOrder(string Object_ID, string Note, ObservableCollection<Item> lstItem, string Address, string Pos, [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")] byte[] img);

        Task<bool> ChangePwdLogIn(string ObjID, string pwd);

        Task<IEnumerable<PO>> ListPO(string ObjID, DateTime fromDate, DateTime toDate, int iStat);

        void UpdateASMX();

        Task<IEnumerable<Item>> PODetail(string NumberID);

        Task<IEnumerable<Models.CongNo>> Chitietcongno(string ObjID, DateTime fromDate, DateTime toDate);
    }
}

/*
 * Wraps an ISoapService supplied at construction and forwards every call to it with the same
 * arguments. The calls cover login, item groups, paged item lists, saving and listing purchase
 * orders, order details, debt details, password change and endpoint update. No method catches
 * errors or alters results, so failures and empty results reach callers exactly as the service
 * produces them.
 */
using System;
using PelbeLia.Models;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace PelbeLia
{
    public class BMSManager
    {
        ISoapService soapService;

        public BMSManager(ISoapService service)
        {
            soapService = service;
        }

        public Task<MSecUser> Login(string userid, string password)
        {
            return soapService.Login(userid, password);
        }

        public Task<List<Models.Item>> DanhsachNhomhang()
        {
            return soapService.DanhsachNhomhang();
        }

        /// <summary>
        /// Unlike the other methods, this one awaits the service call. Its optional arguments
        /// default to empty search text, price filtering off and zero price bounds, and are
        /// forwarded unchanged.
        /// </summary>
        public async Task<ObservableCollection<Models.Item>> DanhsachHanghoa(string ObjectId,string MaNhom, int Index, string Search = "", bool FilterPrice = false, double PriceMin = 0, double PriceMax = 0)
        {
            return await soapService.DanhsachHanghoa(ObjectId, MaNhom, Index, Search, FilterPrice, PriceMin, PriceMax);
        }

        /// <summary>
        /// The XmlElement attribute declares base64Binary as the XML data type of img; the byte
        /// array itself goes to the service as given.
        /// </summary>
        public Task<bool> savePurchaseOrder(string Object_ID,
                              string Note,
                              ObservableCollection<Models.Item> lstItem,
                              string Address,
                              string Pos,
                              [XmlElement(DataType = "base64Binary")] byte[] img)
        {
            return soapService.savePurchaseOrder(Object_ID, Note, lstItem, Address, Pos, img);
        }

        public Task<bool> ChangePwdLogIn(string ObjID,string pwd)
        {
            return soapService.ChangePwdLogIn(ObjID, pwd);
        }

        public Task<IEnumerable<PO>> ListPO(string ObjID, DateTime fromDate, DateTime toDate, int iStat)
        {
            return soapService.ListPO(ObjID, fromDate, toDate, iStat);
        }

        public Task<IEnumerable<Item>> PODetail(string NumberID)
        {
            return soapService.PODetail(NumberID);
        }

        public void UpdateASMX()
        {
            soapService.UpdateASMX();
        }

        public Task<IEnumerable<Models.CongNo>> Chitietcongno(string ObjID, DateTime fromDate, DateTime toDate)
        {
            return soapService.Chitietcongno(ObjID, fromDate, toDate);
        }
    }
}

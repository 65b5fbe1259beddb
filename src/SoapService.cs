/*
 * Adapts the shop's SOAP contract to the ISoapService the app calls. Each method passes its
 * arguments to a WCF channel for IShopService and reshapes any array result into the type the
 * interface asks for. The channel is made from App.DataUrl in the constructor and again in
 * UpdateASMX. App.DataUrl must therefore be non-null before a SoapService is made, and calls keep
 * going to the old address until UpdateASMX runs after it changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml;
using PelbeLia.Models;
using PelbeLia.WebService;

namespace PelbeLia
{
    /// <summary>
    /// ISoapService over the shop's SOAP contract. The channel points at App.DataUrl when it is
    /// made and again on each UpdateASMX().
    /// </summary>
    public class SoapService : ISoapService
    {
        IShopService client;

        public SoapService()
        {
            UpdateASMX();
        }

        public void UpdateASMX()
        {
            // Product images and the order photo travel inside the messages; an https address
            // is reached over TLS.
            var security = App.DataUrl.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None;
            // By default a received message is capped at 65,536 bytes. In buffered mode
            // MaxBufferSize must equal MaxReceivedMessageSize, so both are raised together with
            // the reader quotas.
            var binding = new BasicHttpBinding(security)
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max
            };
            client = new ChannelFactory<IShopService>(binding, new EndpointAddress(App.DataUrl)).CreateChannel();
        }

        public Task<MSecUser> Login(string userId, string pwd)
        {
            return client.Login(userId, pwd);
        }

        public async Task<List<Item>> DanhsachNhomhang()
        {
            return (await client.DanhsachNhomhang()).ToList();
        }

        public async Task<ObservableCollection<Item>> DanhsachHanghoa(string ObjectId, string MaNhom, int Index, string Search, bool FilterPrice, double PriceMin, double PriceMax)
        {
            // A null array in the reply would make the ObservableCollection constructor throw
            // ArgumentNullException, as ToList does in DanhsachNhomhang.
            return new ObservableCollection<Item>(await client.DanhsachHanghoa(ObjectId, MaNhom, Index, Search, FilterPrice, PriceMin, PriceMax));
        }

        public Task<bool> savePurchaseOrder(string Object_ID, string Note, ObservableCollection<Item> lstItem, string Address, string Pos, byte[] img)
        {
            // The collection is copied to an array because the contract takes Item[]; a null
            // lstItem throws here.
            return client.savePurchaseOrder(Object_ID, Note, lstItem.ToArray(), Address, Pos, img);
        }

        public Task<bool> ChangePwdLogIn(string ObjID, string pwd)
        {
            return client.ChangePwdLogIn(ObjID, pwd);
        }

        public async Task<IEnumerable<PO>> ListPO(string ObjID, DateTime fromDate, DateTime toDate, int iStat)
        {
            // Awaiting turns Task<PO[]> into Task<IEnumerable<PO>>, which Task's lack of
            // covariance would not allow directly; the next two methods rely on the same step.
            return await client.ListPO(ObjID, fromDate, toDate, iStat);
        }

        public async Task<IEnumerable<Item>> PODetail(string NumberID)
        {
            return await client.PODetail(NumberID);
        }

        public async Task<IEnumerable<Models.CongNo>> Chitietcongno(string ObjID, DateTime fromDate, DateTime toDate)
        {
            return await client.Chitietcongno(ObjID, fromDate, toDate);
        }
    }
}

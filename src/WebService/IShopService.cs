/*
 * Declares the SOAP operations the client calls as task-returning WCF operations, each tagged with
 * the SOAPAction header that names it. With XmlSerializerFormat, parameter names and their order
 * become the element names and order in each request, so renaming or reordering a parameter
 * changes what goes over the wire.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using PelbeLia.Models;

namespace PelbeLia.WebService
{
    /// <summary>
    /// Contract of the shop's SOAP service (ASMX: SOAP 1.1, document/literal, http://tempuri.org/).
    /// SoapService calls it; the back end replacement in stubs/SoapServer implements it.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/")]
    [XmlSerializerFormat]
    public interface IShopService
    {
        [OperationContract(Action = "http://tempuri.org/Login")]
        Task<MSecUser> Login(string userId, string pwd);

        [OperationContract(Action = "http://tempuri.org/DanhsachNhomhang")]
        Task<Item[]> DanhsachNhomhang();

        [OperationContract(Action = "http://tempuri.org/DanhsachHanghoa")]
        Task<Item[]> DanhsachHanghoa(string ObjectId, string MaNhom, int Index, string Search, bool FilterPrice, double PriceMin, double PriceMax);

        /// <summary>
        /// XmlSerializer sends byte[] as base64 text, so the photo grows by about a third inside
        /// the request.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/savePurchaseOrder")]
        Task<bool> savePurchaseOrder(string Object_ID, string Note, Item[] lstItem, string Address, string Pos, byte[] img);

        [OperationContract(Action = "http://tempuri.org/ChangePwdLogIn")]
        Task<bool> ChangePwdLogIn(string ObjID, string pwd);

        [OperationContract(Action = "http://tempuri.org/ListPO")]
        Task<PO[]> ListPO(string ObjID, DateTime fromDate, DateTime toDate, int iStat);

        [OperationContract(Action = "http://tempuri.org/PODetail")]
        Task<Item[]> PODetail(string NumberID);

        [OperationContract(Action = "http://tempuri.org/Chitietcongno")]
        Task<Models.CongNo[]> Chitietcongno(string ObjID, DateTime fromDate, DateTime toDate);
    }
}

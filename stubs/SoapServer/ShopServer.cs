// Replacement for the shop's SOAP back end (the real server can't be had here): ASP.NET Core and
// SoapCore serve the contract of src/WebService at /wsmobi-shop, with the seed data of seed.json.
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PelbeLia.WebService;
using SoapCore;

namespace PelbeLia.SoapServer
{
    public static class ShopServer
    {
        public const string Path = "/wsmobi-shop";

        /// <summary>
        /// Builds the server; args take the usual ASP.NET Core settings, such as --urls.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSoapCore();
            builder.Services.AddSingleton(ShopData.FromSeed(DateTime.Today));
            builder.Services.AddSingleton<IShopService, ShopService>();

            var app = builder.Build();
            ((IApplicationBuilder)app).UseSoapEndpoint<IShopService>(Path, new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
            return app;
        }

        public static void Main(string[] args)
        {
            Create(args).Run();
        }
    }
}

using System;
using PelbeLia.FormsPlatform;
using Xamarin.Forms;

[assembly: Dependency(typeof(PelbeLia.Terminal.TerminalMessage))]

namespace PelbeLia.Terminal
{
    public static class Program
    {
        /// <summary>
        /// Joins the app as a phone head does: the platform, App, then the BMSManager over the
        /// SOAP service, which reads the App.DataUrl that App chose. soapUrl, when given, sets
        /// Constants.SoapUrl; an address saved on the DataUrl page still wins.
        /// </summary>
        public static TextScreen Start(string soapUrl)
        {
            if (!string.IsNullOrEmpty(soapUrl))
                Constants.SoapUrl = soapUrl;
            Platform.Init();
            var app = new App();
            App.BMSManager = new BMSManager(new SoapService());
            return new TextScreen(app);
        }

        public static void Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Start(args.Length > 0 ? args[0] : null).Run(Console.In, Console.Out);
        }
    }

    /// <summary>Toasts of this platform: shown on the text screen.</summary>
    public class TerminalMessage : IMessage
    {
        public void LongAlert(string message)
        {
            TextScreen.Current.ShowToast(message);
        }

        public void ShortAlert(string message)
        {
            TextScreen.Current.ShowToast(message);
        }
    }
}

/*
 * Holds one app-wide, writable static string containing a service endpoint address.
 */
namespace PelbeLia
{
	public static class Constants
	{
		public static string SoapUrl = "https://api.provider.example/wsmobi-shop";
	}
}

/*
 * Code-behind for a XAML-compiled content page; its constructor only loads the page's markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelbeLia.WebService;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
namespace PelbeLia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListRouter : ContentPage
	{
		public ListRouter()
		{
			// Builds the controls declared in the XAML before anything touches them.
			InitializeComponent();
		}
	}
}

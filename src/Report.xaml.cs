/*
 * Page code-behind that loads its XAML layout, then binds it to a ListPoViewModel built from
 * App.BMSManager and this page's Navigation.
 */
using PelbeLia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelbeLia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Report : ContentPage
	{
		public Report ()
		{
			InitializeComponent ();
            var model = new ListPoViewModel(App.BMSManager, Navigation);
            BindingContext = model;
        }
	}
}

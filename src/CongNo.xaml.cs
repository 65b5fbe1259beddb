/*
 * Loads its XAML layout, then binds it to a view model built from App.BMSManager and this page's
 * navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PelbeLia.ViewModels;

namespace PelbeLia
{
	public partial class CongNo : ContentPage
	{
		public CongNo()
		{
			InitializeComponent();

			var viewModel = new CongNoViewModel(App.BMSManager, this.Navigation);
			this.BindingContext = viewModel;
		}
	}
}

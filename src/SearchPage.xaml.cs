/*
 * Loads the search screen's layout and binds it to a view model built from App.BMSManager and this
 * page's Navigation.
 */
using PelbeLia.ViewModels;
using Xamarin.Forms;

namespace PelbeLia
{
	public partial class SearchPage : ContentPage
	{
		public SearchPage ()
		{
			InitializeComponent ();

			var viewModel = new SearchViewModel (App.BMSManager, Navigation);
			BindingContext = viewModel;

		}
	}
}

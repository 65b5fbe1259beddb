/*
 * Backs a XAML-defined Xamarin.Forms page, compiled at build time, that loads its layout when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelbeLia
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ListGroupProduct : ContentPage
	{ 
		public ListGroupProduct ()
		{
			InitializeComponent ();
		}
	}
}

/*
 * Builds the checkout page by passing the selected items, the shared App.BMSManager and this
 * page's Navigation to a CheckOutViewModel bound as context.
 */
using PelbeLia.Models;
using PelbeLia.ViewModels;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelbeLia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckOut : ContentPage
    {
        public CheckOut(ObservableCollection<Item> ListItemSelect)
        {
            // Creates the XAML elements first, so their bindings resolve once the context is set
            // below.
            InitializeComponent();

            var viewModel = new CheckOutViewModel(App.BMSManager, Navigation, ListItemSelect);

            this.BindingContext = viewModel;
        }
    }
}

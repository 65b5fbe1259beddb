/*
 * Page that wraps the given item in an OrderViewModel and binds its XAML to that view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelbeLia.Models;
using PelbeLia.ViewModels;

namespace PelbeLia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Order : ContentPage
    {
        public Order(Item Item)
        {
            InitializeComponent();
            // The view model receives this page's own Navigation object.
            var viewModel = new OrderViewModel(Item, Navigation);
            BindingContext = viewModel;
        }
    }
}

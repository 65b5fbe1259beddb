/*
 * Builds the page from compiled XAML, then binds it to a PODetailViewModel created for the given
 * NumberId.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelbeLia.ViewModels;

namespace PelbeLia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PODetailPage : ContentPage
    {
        public PODetailPage(string NumberId)
        {
            InitializeComponent();
            // Child elements inherit this binding context, so their XAML bindings resolve against
            // the view model.
            BindingContext = new PODetailViewModel(App.BMSManager, Navigation, NumberId);
        }
    }
}

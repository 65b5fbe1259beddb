using System;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using PelbeLia.ViewModels;

namespace PelbeLia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListItem : ContentPage
    {
        public ListItem()
        {
            InitializeComponent();

            ListItemViewModel viewModel = new ListItemViewModel(App.BMSManager, Navigation);
            BindingContext = viewModel;

            // iOS only: SelectedIndex changes once the user taps Done, not at each wheel step.
            PickerSelectGroup.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);

        }

        public void BtnOpenPickerGroup(object sender, EventArgs e)
        {
            PickerSelectGroup.Focus();
        }

        public void Toggle_IsHave(object sender, EventArgs e)
        {
            var viewModel = (ListItemViewModel)BindingContext;
            viewModel.IsHave = switchhave.IsToggled;
            viewModel.ListItem.Clear();
            // Posted, not awaited: the handler returns before the load ends, and a load failure
            // never reaches it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await viewModel.LoadListItemAsync();
            });
        }
    }
}

/*
 * Holds the main menu commands. Four of them push a page onto the navigation stack. The log-out
 * command asks for confirmation before it resets the stored login state and returns to a login
 * page.
 */
using PelbeLia.Utils;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelbeLia.ViewModels
{
    public class MainViewModel : Utils.ObservableObject
    {
        private readonly INavigation _navigation;
        public MainViewModel(INavigation navigation)
        {
            _navigation = navigation;
            OpenReportCommand = new Command(OpenReport);
            OpenListItemCommand = new Command(OpenListItem);
            OpenResetPassCommand = new Command(OpenResetPass);
            OpenLogOutCommand = new Command(OpenLogOut);
            OpenCongNoCommand = new Command(OpenCongNo);
        }
        public ICommand OpenReportCommand { get; set; }
        public ICommand OpenListItemCommand { get; set; }
        public ICommand OpenResetPassCommand { get; set; }
        public ICommand OpenLogOutCommand { get; set; }
        public ICommand OpenCongNoCommand { get; set; }
        public async void OpenCongNo()
        {
            await _navigation.PushAsync(new CongNo());
        }
        public async void OpenReport()
        {
            await _navigation.PushAsync(new Report());
        }
        public async void OpenListItem()
        {
            await _navigation.PushAsync(new ListItem());
        }
        public async void OpenResetPass()
        {
            await _navigation.PushAsync(new ResetPassPage());
        }
       
        public async void OpenLogOut()
        {
            // Only a yes answer logs out. The flag and user code are cleared in App.IsUserLoggedIn
            // and App properties, a LoginPage is inserted below the current root, and the stack is
            // then popped to it. Example: the stack Main, Report becomes LoginPage, Main, Report,
            // and then just LoginPage.
            if (await Application.Current.MainPage.DisplayAlert("", "Bạn có muốn đăng xuất?", "Có", "Không"))
            {
                App.IsUserLoggedIn = false;
                App.Current.Properties["IsUserLoggedIn"] = false;
                App.Current.Properties["UserCode"] = "";
                _navigation.InsertPageBefore(new LoginPage(), _navigation.NavigationStack.First());
                await _navigation.PopToRootAsync();

            }
        }
        


    }
}

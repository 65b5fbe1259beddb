/*
 * Handles the login screen: once both fields are filled in, it calls App.BMSManager.Login. A user
 * with a non-empty UserCode counts as a successful login, which sets the login flag, stores the
 * code and pushes MainPage. Any other result shows an error toast, while the other buttons push
 * DataUrl or InfoPage.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelbeLia.Utils;

namespace PelbeLia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            // The navigation bar is hidden for this page only.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            // An empty field skips the network call entirely and only shows the toast below.
            if(!string.IsNullOrEmpty(usernameEntry.Text) && !string.IsNullOrEmpty(passwordEntry.Text))
            {
                loadingActivity.IsRunning = true;
                loadingActivity.IsVisible = true;

                MSecUser user = await App.BMSManager.Login(usernameEntry.Text, passwordEntry.Text);
                // A null or empty UserCode is treated as a failed login.
                if (user.UserCode != null && user.UserCode != "")
                {                        
                    loadingActivity.IsRunning = false;
                    loadingActivity.IsVisible = false;

                    App.IsUserLoggedIn = true;
                    // The flag and user code are stored in the app-wide Properties dictionary as
                    // well as the static App field.
                    Application.Current.Properties["IsUserLoggedIn"] = true;
                    Application.Current.Properties["UserCode"] = user.UserCode;
                    // Both fields are cleared so that navigating back shows an empty form.
                    usernameEntry.Text = "";
                    passwordEntry.Text = "";

                    await Navigation.PushAsync(new MainPage());
                }
                else
                {
                    loadingActivity.IsRunning = false;
                    loadingActivity.IsVisible = false;
                    XFToast.ShortMessage("Thông tin đăng nhập không chính xác");
                    // Only the password is cleared, so the username stays filled in for a retry.
                    passwordEntry.Text = string.Empty;
                }
            }
            else
            {
                XFToast.ShortMessage("Vui lòng nhập đủ thông tin");
            }
        }
        async void OnReInputButtonClicked(object sender, EventArgs e)
        {         
            await Navigation.PushAsync(new DataUrl());
        }

        async void OnOpenInfoButtonClick(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new InfoPage());
        }       
    }
}

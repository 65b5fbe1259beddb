/*
 * Sets up app-wide static state and the first page at startup. DataUrl is read from the persisted
 * "DataUrl" property, or falls back to Constants.SoapUrl when that key is absent. The persisted
 * "IsUserLoggedIn" flag then decides whether navigation starts at MainPage or LoginPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelbeLia
{
	public partial class App : Application
	{
        public static bool IsUserLoggedIn { get; set; }
        public static BMSManager BMSManager { get; set; }


        public static string DataUrl { get; set; }

		public App ()
		{
			InitializeComponent();
            if (!Application.Current.Properties.ContainsKey("DataUrl"))
            {
                DataUrl = Constants.SoapUrl;
            }
            else
                DataUrl = Application.Current.Properties["DataUrl"] as string;
            // The "as bool?" cast gives null for a missing or non-bool value, so only a stored
            // true skips the login page.
            if (Application.Current.Properties.ContainsKey("IsUserLoggedIn") && Application.Current.Properties["IsUserLoggedIn"] as bool? == true)
            {
                MainPage = new NavigationPage(new MainPage(  ) );
            }
            else
		    {
                MainPage = new NavigationPage(new LoginPage());
            }
		}

		protected override void OnStart ()
		{
            // Handle when your app starts
            
        }

		protected override void OnSleep ()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume ()
		{
			// Handle when your app resumes
		}
	}
}

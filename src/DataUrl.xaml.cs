/*
 * Lets the user edit the data URL: the entry starts from App.DataUrl, and saving writes it to
 * Application.Current.Properties and App.DataUrl, calls UpdateASMX on the manager, then opens
 * LoginPage.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelbeLia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DataUrl : ContentPage
	{
		public DataUrl()
		{
			InitializeComponent();

			enterurldata.Text = App.DataUrl;
		}

		async void OnCancelButtonClicked(object sender, EventArgs e)
		{
			// Cancel leaves both stored values unchanged.
			await this.Navigation.PopToRootAsync();
		}

		async void OnSaveButtonClicked(object sender, EventArgs e)
		{
			Application.Current.Properties["DataUrl"] = enterurldata.Text;
			App.DataUrl = enterurldata.Text;
			App.BMSManager.UpdateASMX();

			await this.Navigation.PushAsync(new LoginPage());

		}
	}
}

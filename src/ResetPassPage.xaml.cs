/*
 * Lets a signed-in user set a new password by checking that both fields are filled and identical,
 * then sending the new password together with the user code stored in application properties to
 * App.BMSManager.ChangePwdLogIn, with a toast reporting each outcome.
 */
using PelbeLia.Utils;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelbeLia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPassPage : ContentPage
    {
        public ResetPassPage()
        {
            InitializeComponent();
        }

        private async void OnResetPassClicked(object sender, EventArgs e)
        {

            if (string.IsNullOrEmpty(newPass.Text))
            {
                XFToast.ShortMessage("Chưa nhập mật khẩu mới");
                return;
            }
            // Each failed check shows its own toast and returns, so no request is sent.
            if (string.IsNullOrEmpty(reNewPass.Text))
            {
                XFToast.ShortMessage("Chưa nhập lại mật khẩu mới");
                return;
            }

            // The string comparison is exact, so a difference in case or whitespace counts as a
            // mismatch.
            if (newPass.Text != reNewPass.Text)
            {
                XFToast.ShortMessage("Mật khẩu nhập lại chưa chính xác");
                return;
            }
            // The indexer throws if "UserCode" was never stored.
            var code = Application.Current.Properties["UserCode"].ToString();

            if (await App.BMSManager.ChangePwdLogIn(code, newPass.Text))
            {
                XFToast.ShortMessage("Cập nhập mật khẩu thành công");
                // The fields are cleared only on success, so after a failure the user can retry
                // without retyping.
                newPass.Text = "";
                reNewPass.Text = "";
            }
            else
            {
                XFToast.ShortMessage("Có lỗi xảy ra");
            }

        }
    }
}

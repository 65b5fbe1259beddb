/*
 * End-to-end tests, one for each user job. Each test starts an AppSession and drives the text
 * screen with Tap, Type and Answer. It then checks the screen, the app's view models and
 * Properties, and the ShopData the back end holds. Shared helpers open the product list, which the
 * seed fills to 27 rows, and put one product in the basket. Several tests finish by stopping the
 * server and checking that the failed load raises the "Có lỗi xảy ra" toast and stops the page's
 * busy indicator.
 */
using System.Collections.ObjectModel;
using PelbeLia.Models;
using PelbeLia.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace PelbeLia.Tests
{
    /// <summary>One test for each job of the app, driven through the text screen.</summary>
    public class JobTests
    {
        /// <summary>
        /// Returns the list page's view model once all 27 seeded products are shown, so a caller
        /// can read the basket (ListItemSelect) filled from this page.
        /// </summary>
        internal static ListItemViewModel OpenProductList(AppSession s)
        {
            s.Tap("DANH SÁCH SẢN PHẨM");
            var vm = (ListItemViewModel)s.WaitPage<ListItem>().BindingContext;
            s.WaitFor("(danh sách, 27 dòng)");
            return vm;
        }

        /// <summary>A second Lọc while the first load runs: one list of the 27, not two appended.</summary>
        static void FilterTwice(AppSession s, IEnumerable<Item> list)
        {
            // The button's number is looked up once and sent twice with no wait between, so the
            // second filter starts while the first load is still running.
            var filter = s.Number("Lọc").ToString();
            s.Screen.Execute(filter);
            s.Screen.Execute(filter);
            s.WaitFor("(danh sách, 27 dòng)");
            // Finding 27 distinct ids in a list of 27 rows shows that the overlapping loads added
            // no product twice.
            Assert.Equal(27, list.Select(item => item.Id).Distinct().Count());
        }

        internal static void OrderProduct(AppSession s, string name, string quantity, string unit)
        {
            // The helper ends back on the list page, because confirming the quantity and unit
            // closes Order. The unit is picked by its shown text, such as "Thùng/24 Lon".
            s.Tap(name);
            s.WaitPage<Order>();
            s.Type("0:", quantity);
            s.Tap("Chọn đơn vị tính");
            s.Tap(unit);
            s.Tap("Xác nhận");
            s.WaitPage<ListItem>();
        }

        [Fact]
        public void Start_opens_MainPage_only_for_a_stored_true_and_uses_the_stored_address()
        {
            using (var s = new AppSession())
            {
                // With no stored Properties the app shows the login page and uses the start
                // address as its service address.
                Assert.IsType<LoginPage>(s.Top);
                Assert.Equal(s.Url, App.DataUrl);
            }
            // The string "true" is not the bool true, so the app still shows LoginPage.
            using (var s = new AppSession(new Dictionary<string, object> { ["IsUserLoggedIn"] = "true" }))
                Assert.IsType<LoginPage>(s.Top);
            // The start address has no shop server, while the live address is stored as DataUrl.
            // Reaching MainPage and loading the product list both show that the stored address is
            // the one used.
            using (var s = new AppSession(AppSession.SignedIn, "http://127.0.0.1:9/wsmobi-shop", storeDataUrl: true))
            {
                Assert.IsType<MainPage>(s.Top);
                Assert.Equal(s.Url, App.DataUrl);
                OpenProductList(s);
            }
        }

        [Fact]
        public void SignIn_with_a_seeded_login_opens_MainPage_and_stores_the_user()
        {
            using var s = new AppSession();
            s.Type("Tên đăng nhập", "0901000001");
            s.Type("Mật khẩu", "123456");
            s.Tap("ĐĂNG NHẬP");
            s.WaitPage<MainPage>();
            Assert.True(App.IsUserLoggedIn);
            Assert.Equal(true, s.Properties["IsUserLoggedIn"]);
            Assert.Equal("KH001", s.Properties["UserCode"]);
        }

        [Fact]
        public void DataUrl_save_stores_the_address_and_repoints_the_service_and_exit_pops_to_root()
        {
            // The session starts against an address with no shop server, so signing in at the end
            // works only if saving repointed the service.
            using var s = new AppSession(startUrl: "http://127.0.0.1:9/wsmobi-shop");
            var navigation = s.Top.Navigation;
            s.Tap("NHẬP LẠI ĐƯỜNG DẪN DATA");
            s.WaitPage<DataUrl>();
            s.Tap("THOÁT");
            // THOÁT must go back to the first page, leaving one page on the stack.
            AppSession.Until(() => navigation.NavigationStack.Count == 1, () => "the root page");

            s.Tap("NHẬP LẠI ĐƯỜNG DẪN DATA");
            s.WaitPage<DataUrl>();
            s.Type("http://", s.Url);
            s.Tap("LƯU");
            s.WaitPage<LoginPage>();
            // Saving pushes a new LoginPage over the DataUrl page, so the stack holds three pages:
            // the root, DataUrl and LoginPage.
            Assert.Equal(3, navigation.NavigationStack.Count);
            Assert.Equal(s.Url, s.Properties["DataUrl"]);
            Assert.Equal(s.Url, App.DataUrl);

            s.Type("Tên đăng nhập", "0901000001");
            s.Type("Mật khẩu", "123456");
            s.Tap("ĐĂNG NHẬP");
            s.WaitPage<MainPage>();
        }

        [Fact]
        public void Info_button_opens_InfoPage()
        {
            using var s = new AppSession();
            s.Tap("info.png");
            s.WaitPage<InfoPage>();
            // WaitFor returns the drawing, so the hotline number is looked for in the same render
            // that showed "Hotline".
            Assert.Contains("02800000000", s.WaitFor("Hotline"));
        }

        [Fact]
        public void MainMenu_buttons_open_their_pages_and_log_out_asks_first()
        {
            using var s = new AppSession(AppSession.SignedIn);
            // Each menu button is paired with the page type it must open. After each one, "back"
            // returns to MainPage before the next button is tapped.
            var pages = new[] { ("DANH SÁCH SẢN PHẨM", typeof(ListItem)), ("THỐNG KÊ ĐƠN HÀNG", typeof(Report)), ("CÔNG NỢ", typeof(CongNo)), ("ĐỔI MẬT KHẨU", typeof(ResetPassPage)) };
            foreach (var (button, page) in pages)
            {
                s.Tap(button);
                AppSession.Until(() => s.Top.GetType() == page, () => page.Name);
                s.Screen.Execute("back");
                s.WaitPage<MainPage>();
            }
            s.Tap("ĐĂNG XUẤT");
            // Answering "Không" must keep the user on MainPage and leave the stored flag
            // unchanged.
            s.Answer("Bạn có muốn đăng xuất?", "Không");
            s.WaitFor("ĐĂNG XUẤT");
            Assert.IsType<MainPage>(s.Top);
            Assert.Equal(true, s.Properties["IsUserLoggedIn"]);
        }

        [Fact]
        public void ProductList_shows_20_rows_then_the_next_page_and_the_group_picker_narrows_it()
        {
            using var s = new AppSession(AppSession.SignedIn);
            s.Tap("DANH SÁCH SẢN PHẨM");
            var vm = (ListItemViewModel)s.WaitPage<ListItem>().BindingContext;
            // The first fetch gives one page of 20 rows. Showing all 27 rows then needs the list
            // to load the next page.
            AppSession.Until(() => vm.ListItem.Count == 20 && !vm.IsRefreshing, () => "the first page");
            s.WaitFor("(danh sách, 27 dòng)");

            s.Tap("menu.png");
            s.Tap("Sữa");
            s.WaitFor("(danh sách, 6 dòng)");
            // In the seed, "Sữa" is the group NH04, which holds 6 products.
            Assert.All(vm.ListItem, item => Assert.Equal("NH04", item.Group_ID));

            s.Tap("menu.png");
            s.Tap("Tất cả nhóm hàng");
            s.WaitFor("(danh sách, 27 dòng)");
            FilterTwice(s, vm.ListItem);

            // With the back end down, opening the list says so and stops the spinner.
            s.StopServer();
            // The test goes back and opens the list again, so a new load runs against the stopped
            // server.
            s.Screen.Execute("back");
            s.Tap("DANH SÁCH SẢN PHẨM");
            vm = (ListItemViewModel)s.WaitPage<ListItem>().BindingContext;
            s.WaitToast("Có lỗi xảy ra");
            AppSession.Until(() => !vm.IsRefreshing, () => "the spinner to stop");
        }

        [Fact]
        public void Search_page_finds_products_by_part_of_the_name_and_a_pick_opens_Order()
        {
            using var s = new AppSession(AppSession.SignedIn);
            OpenProductList(s);
            s.Tap("search.png");
            var vm = (SearchViewModel)s.WaitPage<SearchPage>().BindingContext;
            s.WaitFor("(danh sách, 27 dòng)");
            // Typing only fills the field. Tapping it runs the search, which finds 4 names that
            // contain "bánh", ignoring case.
            s.Type("Nhập tên sản phẩm", "bánh");
            s.Tap("Nhập tên sản phẩm");
            s.WaitFor("(danh sách, 4 dòng)");
            Assert.All(vm.ListItem, item => Assert.Contains("bánh", item.Name, StringComparison.CurrentCultureIgnoreCase));

            s.Tap("Bánh gạo gói 180g");
            Assert.Equal("Bánh gạo gói 180g", ((OrderViewModel)s.WaitPage<Order>().BindingContext).OrderItem.Name);
            s.Screen.Execute("back");

            // Prices set back to zero turn the price filter off again.
            s.Screen.Execute("clear " + s.Number("Nhập tên sản phẩm"));
            s.WaitFor("(danh sách, 27 dòng)");
            s.Type("đến..", "10000");
            s.Tap("Lọc");
            // The expected count comes from the seed: products priced at most 10000, the same
            // upper bound the server applies.
            s.WaitFor($"(danh sách, {s.Data.Products.Count(p => p.Price <= 10000)} dòng)");
            s.Type("đến..", "0");
            s.Tap("Lọc");
            s.WaitFor("(danh sách, 27 dòng)");

            FilterTwice(s, vm.ListItem);

            // A failed load tells the user and stops the spinner.
            s.StopServer();
            s.Tap("Lọc");
            s.WaitToast("Có lỗi xảy ra");
            AppSession.Until(() => !vm.IsRefreshing, () => "the spinner to stop");
        }

        [Fact]
        public void Order_confirm_adds_the_line_and_again_updates_it()
        {
            using var s = new AppSession(AppSession.SignedIn);
            var vm = OpenProductList(s);
            // Three 24-can cases of cola cost 228000 each. The basket stores the unit as "Thùng",
            // the text before the slash of the shown choice.
            OrderProduct(s, "Nước ngọt Cola lon 330ml", "3", "Thùng/24 Lon");
            s.WaitToast("Đã chọn sản phẩm thành công");
            var line = Assert.Single(vm.ListItemSelect);
            Assert.Equal((3d, 228000d, "Thùng"), (line.Qty, line.PriceSelect, line.UnitSelect));

            // Ordering the same product again replaces its line instead of adding a second one: 2
            // six-can packs at 58000.
            OrderProduct(s, "Nước ngọt Cola lon 330ml", "2", "Lốc/6 Lon");
            line = Assert.Single(vm.ListItemSelect);
            Assert.Equal((2d, 58000d, "Lốc"), (line.Qty, line.PriceSelect, line.UnitSelect));
        }

        [Fact]
        public void Basket_upload_sends_the_order_with_position_and_photo_and_empties_the_basket()
        {
            var photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            using var s = new AppSession(AppSession.SignedIn);
            Environment.SetEnvironmentVariable("GPS_POSITION", "10.7726;106.6981");
            // CrossMedia reads CAMERA_PHOTO each time it is asked, so setting it after the session
            // has started still gives a camera.
            Environment.SetEnvironmentVariable("CAMERA_PHOTO", photo);
            var list = OpenProductList(s);
            OrderProduct(s, "Trà xanh chai 500ml", "2", "Chai");
            s.Tap("checkout.png");
            var basket = (CheckOutViewModel)s.WaitPage<CheckOut>().BindingContext;
            // Two bottles at 9000 each make a basket total of 18.000 ₫, written in Vietnamese
            // number format.
            s.WaitFor("18.000 ₫");

            s.Tap("location.png");
            s.Answer("Lấy vị trí thành công", "Đóng");
            s.WaitFor("Chợ Bến Thành,Lê Lợi,Hồ Chí Minh,Việt Nam");
            s.Tap("camera.png");
            s.WaitFor("[ảnh]");
            s.Tap("upload.png");
            s.Answer("Bạn muốn gửi dữ liệu lên hệ thống", "Có");
            s.WaitToast("Tạo đơn hàng thành công");

            var order = Assert.Single(s.Data.Orders);
            Assert.Equal("KH001", order.UserCode);
            Assert.Equal("Chợ Bến Thành,Lê Lợi,Hồ Chí Minh,Việt Nam", order.Address);
            // The position is latitude;longitude written with the current culture, so the expected
            // text is built the same way.
            Assert.Equal(10.7726.ToString() + ";" + 106.6981.ToString(), order.Pos);
            Assert.Equal(File.ReadAllBytes(photo), order.Img);
            var line = Assert.Single(order.Lines);
            Assert.Equal(("SP003", 2d, 9000d), (line.Id, line.Qty, line.PriceSelect));
            // The server sets Head.Total to the sum of PriceSelect × Qty: 9000 × 2 = 18000.
            Assert.Equal(18000, order.Head.Total);
            // After a successful upload the basket is empty both on the product list and on the
            // checkout page.
            Assert.Empty(list.ListItemSelect);
            Assert.Equal(0, basket.TotalMoney);
            File.Delete(photo);
        }

        [Fact]
        public void Report_lists_todays_order_and_a_row_opens_its_lines_again_after_back()
        {
            using var s = new AppSession(AppSession.SignedIn);
            var line = new Item { Id = "SP001", Name = "Nước ngọt Cola lon 330ml", UnitSelect = "Lốc", PriceSelect = 58000, Qty = 2 };
            // The order goes straight through the app's service client, skipping the basket. As
            // the first order held by this session's fresh server, it is numbered DH000001 and is
            // worth 2 × 58000 = 116000.
            Assert.True(App.BMSManager.savePurchaseOrder("KH001", "", new ObservableCollection<Item> { line }, null, null, null).Result);
            s.Tap("THỐNG KÊ ĐƠN HÀNG");
            s.WaitPage<Report>();
            s.WaitFor("DH000001 | " + DateTime.Today.ToString("dd-MM-yyyy") + " | Đơn hàng mới | Chờ duyệt | 116.000 ₫");
            // The detail page is opened twice to show that it loads its lines again after the user
            // comes back from it.
            for (var visit = 0; visit < 2; visit++)
            {
                s.Tap("DH000001");
                s.WaitPage<PODetailPage>();
                s.WaitFor("Nước ngọt Cola lon 330ml | 58.000 ₫ | 2 | Lốc");
                s.Screen.Execute("back");
                s.WaitPage<Report>();
            }

            // A failed load tells the user and stops the indicator.
            s.StopServer();
            s.Tap("DH000001");
            var detail = (PODetailViewModel)s.WaitPage<PODetailPage>().BindingContext;
            s.WaitToast("Có lỗi xảy ra");
            AppSession.Until(() => !detail.IndicatorRunning, () => "the indicator to stop");
        }

        [Fact]
        public void ChangePassword_makes_the_new_password_sign_in_and_not_the_old_one()
        {
            using var s = new AppSession(AppSession.SignedIn);
            s.Tap("ĐỔI MẬT KHẨU");
            s.WaitPage<ResetPassPage>();
            s.Type("Mật khẩu mới", "moi789");
            s.Type("Nhập lại mật khẩu mới", "moi789");
            s.Tap("Cập nhập");
            s.WaitToast("Cập nhập mật khẩu thành công");
            // These logins go straight through the service client. The new password gives KH001,
            // and the old one gives an empty user code, which is how a refused login shows.
            Assert.Equal("KH001", App.BMSManager.Login("0901000001", "moi789").Result.UserCode);
            Assert.Equal("", App.BMSManager.Login("0901000001", "123456").Result.UserCode);
        }

        [Fact]
        public void DebtStatement_lists_the_ledger_rows_of_the_range_with_the_running_balance()
        {
            using var s = new AppSession(AppSession.SignedIn);
            s.Tap("CÔNG NỢ");
            s.WaitPage<CongNo>();
            // The opening range shows 2 ledger rows. Moving its start 30 days back shows 7.
            s.WaitFor("(danh sách, 2 dòng)");
            s.Type("(ngày)", DateTime.Today.AddDays(-30).ToString("dd-MM-yyyy"));
            s.Tap("Xem");
            var screen = s.WaitFor("(danh sách, 7 dòng)");
            // Cuối kỳ is a running balance: each row adds Muahang and subtracts Thanhtoan and
            // Trahang, and the server also counts rows before the range. This gives 4.050.000
            // after the 350.000 return and 5.620.000 after today's 820.000 purchase.
            Assert.Contains("Số dư đầu kỳ | DK0001 | " + DateTime.Today.AddDays(-30).ToString("dd-MM-yyyy") + " | Mua hàng: 5.000.000 | Thanh toán: 0 | Trả hàng: 0 | Dư nợ chuyển sang | Cuối kỳ: 5.000.000", screen);
            Assert.Contains("Trả hàng: 350.000 | Hàng móp méo | Cuối kỳ: 4.050.000", screen);
            Assert.Contains("HD0142 | " + DateTime.Today.ToString("dd-MM-yyyy") + " | Mua hàng: 820.000 | Thanh toán: 0 | Trả hàng: 0 | Cuối kỳ: 5.620.000", screen);

            // Failed loads, on opening and on Xem, tell the user and stop the indicator.
            s.StopServer();
            s.Screen.Execute("back");
            s.Tap("CÔNG NỢ");
            var vm = (CongNoViewModel)s.WaitPage<CongNo>().BindingContext;
            s.WaitToast("Có lỗi xảy ra");
            AppSession.Until(() => !vm.IndicatorRunning, () => "the indicator to stop");
            s.Tap("Xem");
            // Toasts keeps earlier messages, so the failed Xem shows up as a second copy of the
            // error toast.
            AppSession.Until(() => s.Screen.Toasts.Count(toast => toast == "Có lỗi xảy ra") == 2 && !vm.IndicatorRunning, () => "a second error toast");
        }

        [Fact]
        public void LogOut_yes_leaves_LoginPage_alone_and_clears_the_stored_flags()
        {
            using var s = new AppSession(AppSession.SignedIn);
            // The navigation is taken from the app's main page, because logging out must leave
            // LoginPage as the only page on this stack.
            var navigation = Application.Current.MainPage.Navigation;
            s.Tap("ĐĂNG XUẤT");
            s.Answer("Bạn có muốn đăng xuất?", "Có");
            AppSession.Until(() => navigation.NavigationStack.Count == 1 && navigation.NavigationStack[0] is LoginPage, () => "LoginPage alone");
            Assert.False(App.IsUserLoggedIn);
            Assert.Equal(false, s.Properties["IsUserLoggedIn"]);
            // UserCode is kept as an empty string, not removed.
            Assert.Equal("", s.Properties["UserCode"]);
        }
    }
}

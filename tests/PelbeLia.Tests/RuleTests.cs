/*
 * Tests the checks and branches behind the jobs: refused sign-ins, the order page's unit, stock
 * and quantity rules, and the product list's filters and paging trigger. They also cover basket
 * editing, missing devices, password checks and empty report ranges. Most tests drive the text
 * screen through an AppSession. A few build pages or controls directly to reach a case at once,
 * such as an item with no price.
 */
using PelbeLia.FormsPlatform;
using PelbeLia.Models;
using PelbeLia.Utils;
using PelbeLia.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace PelbeLia.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void SignIn_toasts_empty_fields_and_a_refused_login_clears_only_the_password()
        {
            using var s = new AppSession();
            s.Type("Tên đăng nhập", "0901000001");
            s.Tap("ĐĂNG NHẬP");
            // Only the user name is filled in, so the fields are incomplete.
            s.WaitToast("Vui lòng nhập đủ thông tin");
            s.Type("Mật khẩu", "sai");
            s.Tap("ĐĂNG NHẬP");
            s.WaitToast("Thông tin đăng nhập không chính xác");
            var page = (LoginPage)s.Top;
            // After a refused login the password field is emptied, while the user name stays for
            // another try.
            Assert.Equal("", page.FindByName<Entry>("passwordEntry").Text);
            Assert.Equal("0901000001", page.FindByName<Entry>("usernameEntry").Text);
            // No flag is written at all, not even false.
            Assert.False(s.Properties.ContainsKey("IsUserLoggedIn"));
        }

        [Fact]
        public void Order_offers_priced_units_shows_the_stock_state_and_toasts_bad_quantities()
        {
            using var s = new AppSession(AppSession.SignedIn);
            // Builds an Order page for the one product whose name matches. Single fails the test
            // if the search finds none or several.
            OrderViewModel Open(string name) => (OrderViewModel)new Order(App.BMSManager.DanhsachHanghoa("", "", 0, name, false, 0, 0).Result.Single()).BindingContext;
            // Only units that have a price are offered, so this product shows Chai alone.
            Assert.Equal(new[] { "Chai" }, Open("Nước chanh muối").UnitProduct.Select(u => u.UnitDisplayField));
            Assert.Equal("Hàng sắp về", Open("Sữa bột").ExUnit);
            Assert.Equal("Hết hàng", Open("Hạt nêm").ExUnit);
            // An item without prices gives no unit to preselect.
            Assert.Null(((OrderViewModel)new Order(new Item { Name = "Hàng chưa có giá", Unit = "Gói" }).BindingContext).SelectPickerUnit);

            var vm = JobTests.OpenProductList(s);
            s.Tap("Nước ngọt Cola lon 330ml");
            var order = (OrderViewModel)s.WaitPage<Order>().BindingContext;
            Assert.Equal(new[] { "Lon", "Lốc/6 Lon", "Thùng/24 Lon" }, order.UnitProduct.Select(u => u.UnitDisplayField));
            Assert.Equal("Còn hàng", order.ExUnit);
            s.Type("0:", "0");
            s.Tap("Xác nhận");
            s.WaitToast("Số lượng phải lớn hơn 0");
            // The test asks for 21 cases of 24 cans, which the stock check refuses.
            s.Type("0:", "21");
            s.Tap("Chọn đơn vị tính");
            s.Tap("Thùng/24 Lon");
            s.Tap("Xác nhận");
            s.WaitToast("Số lượng hàng hiện có không đủ");
            // Clearing the unit on the view model gives the no-unit refusal.
            order.SelectPickerUnit = null;
            s.Tap("Xác nhận");
            s.WaitToast("Chưa chọn quy cách");
            // None of the refusals put anything in the basket or leave the Order page.
            Assert.Empty(vm.ListItemSelect);
            Assert.IsType<Order>(s.Top);
        }

        [Fact]
        public void ProductList_price_filter_in_stock_switch_and_search_narrow_the_rows()
        {
            using var s = new AppSession(AppSession.SignedIn);
            var vm = JobTests.OpenProductList(s);
            s.Type("đến..", "10000");
            s.Tap("Lọc");
            s.WaitFor($"(danh sách, {s.Data.Products.Count(p => p.Price <= 10000)} dòng)");
            Assert.All(vm.ListItem, item => Assert.True(item.Price <= 10000));

            // Setting the maximum back to 0 turns the price filter off before the in-stock switch
            // is tried.
            s.Type("đến..", "0");
            s.Tap("(công tắc)");
            // The switch drops empty items after a page is fetched: only the first page's stocked ones.
            s.WaitFor($"(danh sách, {s.Data.Products.Take(20).Count(p => p.Instock > 0)} dòng)");
            Assert.All(vm.ListItem, item => Assert.False(item.IsEmpty));

            // The search combines with the switch, so each row must contain "sữa" and be in stock.
            s.Type("(tìm)", "sữa");
            s.Tap("(tìm)");
            s.WaitFor($"(danh sách, {s.Data.Products.Count(p => p.Name.Contains("sữa", StringComparison.CurrentCultureIgnoreCase) && p.Instock > 0)} dòng)");
            Assert.All(vm.ListItem, item => Assert.Contains("sữa", item.Name, StringComparison.CurrentCultureIgnoreCase));
        }

        [Fact]
        public void ListViewControl_loads_more_only_when_the_last_row_of_a_full_page_appears()
        {
            // Sets up the Forms platform before a control is created outside any app page.
            Platform.Init();
            var loads = 0;
            var list = new ListViewControl { LoadMoreCommand = new Command(() => loads++) };
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            void Show(int count, int row)
            {
                list.ItemsSource = Enumerable.Range(0, count).Select(i => new object()).ToList();
                list.SendCellAppearing(rows[row]);
            }
            // Row 18 of 20 is not the last row, so nothing loads.
            Show(20, 18);
            Assert.Equal(0, loads);
            Show(20, 19);
            Assert.Equal(1, loads);
            // The last row triggers a load for lists of 20 and 40 rows, but not for 27 rows, whose
            // last page is short.
            Show(27, 26);
            Assert.Equal(1, loads);
            Show(40, 39);
            Assert.Equal(2, loads);
        }

        [Fact]
        public void Basket_total_follows_edit_and_delete_and_missing_devices_and_lines_are_told()
        {
            using var s = new AppSession(AppSession.SignedIn);
            JobTests.OpenProductList(s);
            JobTests.OrderProduct(s, "Nước ngọt Cola lon 330ml", "2", "Lon");
            JobTests.OrderProduct(s, "Trà xanh chai 500ml", "1", "Chai");
            s.Tap("checkout.png");
            s.WaitPage<CheckOut>();
            // The amount under "Tổng tiền", so that 9.000 is not found inside 39.000.
            void Total(string amount) => s.WaitFor("Tổng tiền" + Environment.NewLine + amount);
            // Two cans and one 9000 bottle make 29.000 ₫, so a can costs 10000 here.
            Total("29.000 ₫");

            s.Tap("<edit.png>");
            s.WaitPage<Order>();
            s.Type("0:", "3");
            s.Tap("Xác nhận");
            // With the can line edited to 3, the total is 3 × 10000 + 9000 = 39.000 ₫.
            Total("39.000 ₫");
            s.Tap("<delete.png>");
            s.Answer("Bạn muốn xóa mặt hàng 'Nước ngọt Cola lon 330ml'", "Không");
            Total("39.000 ₫");
            s.Tap("<delete.png>");
            s.Answer("Bạn muốn xóa mặt hàng 'Nước ngọt Cola lon 330ml'", "Có");
            Total("9.000 ₫");

            // GPS_POSITION is not set yet, so the location button asks for GPS. A "0;0" position
            // then gives no address found, and with CAMERA_PHOTO unset the camera is reported
            // unavailable.
            s.Tap("location.png");
            s.Answer("Vui lòng bật định vị vị trí GPS", "Đóng");
            Environment.SetEnvironmentVariable("GPS_POSITION", "0;0");
            s.Tap("location.png");
            s.Answer("Không tìm thấy vị trí", "Đóng");
            s.Tap("camera.png");
            s.Answer("Camera không hoạt động", "Đóng");

            // An upload that fails keeps the basket and says so.
            s.StopServer();
            s.Tap("upload.png");
            s.Answer("Bạn muốn gửi dữ liệu lên hệ thống", "Có");
            s.WaitToast("Có lỗi xảy ra");
            Total("9.000 ₫");

            s.Tap("<delete.png>");
            s.Answer("Bạn muốn xóa mặt hàng 'Trà xanh chai 500ml'", "Có");
            // Once the last line is deleted the list has 0 rows. Uploading is then refused with
            // its own toast, and no order is ever stored.
            s.WaitFor("(danh sách, 0 dòng)");
            s.Tap("upload.png");
            s.WaitToast("Chưa có sản phẩm trong đơn hàng");
            Assert.Empty(s.Data.Orders);
        }

        [Fact]
        public void ChangePassword_toasts_blank_blank_repeat_and_mismatch()
        {
            using var s = new AppSession(AppSession.SignedIn);
            s.Tap("ĐỔI MẬT KHẨU");
            s.WaitPage<ResetPassPage>();
            s.Tap("Cập nhập");
            s.WaitToast("Chưa nhập mật khẩu mới");
            s.Type("Mật khẩu mới", "moi789");
            s.Tap("Cập nhập");
            s.WaitToast("Chưa nhập lại mật khẩu mới");
            s.Type("Nhập lại mật khẩu mới", "moi780");
            s.Tap("Cập nhập");
            s.WaitToast("Mật khẩu nhập lại chưa chính xác");
            // After the three refusals, the stored password is still the seed's 123456.
            Assert.Equal("123456", s.Data.Customers.Single(c => c.UserCode == "KH001").Password);
        }

        [Fact]
        public void Report_and_debt_statement_alert_on_an_empty_range()
        {
            // Uses KH002, whose order report and debt statement are empty for the default range in
            // this seed.
            using var s = new AppSession(new Dictionary<string, object> { ["IsUserLoggedIn"] = true, ["UserCode"] = "KH002" });
            s.Tap("THỐNG KÊ ĐƠN HÀNG");
            s.WaitPage<Report>();
            s.Tap("Xem");
            s.Answer("Chưa có đơn hàng được tạo", "Đóng");
            s.Screen.Execute("back");
            s.Tap("CÔNG NỢ");
            s.WaitPage<CongNo>();
            s.Tap("Xem");
            s.Answer("Chưa có thông tin công nợ", "Đóng");
        }
    }
}

/*
 * Lists purchase orders for the current user between FromDate and ToDate, both of which start at
 * the current time. When an order is selected, its detail page opens. The constructor queues a
 * first load on the main thread, and ViewPOByDateCommand repeats the same fetch for the chosen
 * dates. Both loads show the busy indicators while fetching and replace ListItem with the result.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using System.Windows.Input;
using PelbeLia.Models;

namespace PelbeLia.ViewModels
{
    public class ListPoViewModel : Utils.ObservableObject
    {
        private readonly BMSManager _repository;
        private readonly INavigation _navigation;
        private DateTime _fromDate = DateTime.Now;
        private DateTime _toDate = DateTime.Now;
        private ObservableCollection<PO> _item;
        private bool _indicatorVisible;
        private bool _indicatorRunning;
        private PO _selectedItem;

        public ICommand ViewPOByDateCommand { get; set; }

        public ObservableCollection<PO> ListItem => _item ?? (_item = new ObservableCollection<PO>());
        public DateTime FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; OnPropertyChanged(nameof(FromDate)); }
        }
        public DateTime ToDate
        {
            get { return _toDate; }
            set { _toDate = value; OnPropertyChanged(nameof(ToDate)); }
        }
        public bool IndicatorVisible
        {
            get { return _indicatorVisible; }
            set { _indicatorVisible = value; OnPropertyChanged(nameof(IndicatorVisible)); }
        }
        public bool IndicatorRunning
        {
            get { return _indicatorRunning; }
            set { _indicatorRunning = value; OnPropertyChanged(nameof(IndicatorRunning)); }
        }
        public PO SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                ShowDetailPo();
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        public ListPoViewModel(BMSManager repository, INavigation navigation)
        {
            
            _repository = repository;
            _navigation = navigation;
            // Bound to the date search. Unlike the first load, it tells the user when the range
            // has no orders.
            ViewPOByDateCommand = new Command(async () => await ViewPOByDate());
            // First load on the main thread, after the page is made. It does not show the no-orders
            // alert, so an empty day opens quietly.
            Device.BeginInvokeOnMainThread(async () => await ViewPOByDateFirst());
        }

        /// <summary>
        /// On failure it hides the indicators, shows a toast and returns before the empty check, so
        /// an error never also shows the no-orders alert.
        /// </summary>
        private async Task ViewPOByDate()
        {
            IndicatorRunning = true;
            IndicatorVisible = true;
            try
            {
                // Reading UserCode throws when it is missing or null, and the catch handles that.
                var user = App.Current.Properties["UserCode"].ToString();
                int state = -1;
                var list = await _repository.ListPO(user, FromDate, ToDate, state);
                // The list is cleared only after the fetch returns, so old rows stay visible while it
                // loads.
                ListItem.Clear();
                foreach (var item in list)
                {
                    ListItem.Add(item);
                }
            }
            catch (Exception)
            {
                IndicatorRunning = false;
                IndicatorVisible = false;
                Utils.XFToast.ShortMessage("Có lỗi xảy ra");
                return;
            }
            IndicatorRunning = false;
            IndicatorVisible = false;
            if(ListItem.Count()==0)
            {
                await Application.Current.MainPage.DisplayAlert("", "Chưa có đơn hàng được tạo. Vui lòng xem ngày khác hoặc tạo đơn hàng mới ", "Đóng");
            }
        }
        /// <summary>
        /// Same fetch as ViewPOByDate without the empty-result alert. After an error the indicators
        /// are still hidden, because the catch does not return.
        /// </summary>
        private async Task ViewPOByDateFirst()
        {
            IndicatorRunning = true;
            IndicatorVisible = true;
            try
            {
                var user = App.Current.Properties["UserCode"].ToString();
                int state = -1;
                var list = await _repository.ListPO(user, FromDate, ToDate, state);
                // If the fetch throws, this is never reached, so the list keeps its earlier rows.
                ListItem.Clear();
                foreach (var item in list)
                {
                    ListItem.Add(item);
                }
            }
            catch (Exception)
            {
                Utils.XFToast.ShortMessage("Có lỗi xảy ra");
            }
            IndicatorRunning = false;
            IndicatorVisible = false;

        }
        /// <summary>
        /// Opens the detail page by the order's NumberID, then resets SelectedItem so the same
        /// order can be picked again. The nested null set returns at the first check.
        /// </summary>
        private void ShowDetailPo()
        {
            if(SelectedItem==null)
            {
                return;
            }
            _navigation.PushAsync(new PODetailPage (SelectedItem.NumberID));
            SelectedItem = null;
        }
    }
}

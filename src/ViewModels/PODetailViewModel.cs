/*
 * Loads the line items of one purchase order, identified by the number passed in, into ListItem
 * when the detail page opens. The load shows the indicators while fetching and replaces the list.
 * It reports an empty result or a failure with a toast and hides the indicators on both paths.
 */
using PelbeLia.Models;
using PelbeLia.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelbeLia.ViewModels
{
    public class PODetailViewModel : ObservableObject
    {
        private INavigation _navigation;
        private BMSManager _repository;
        private string _numberId;
        private ObservableCollection<Item> _item;
        private bool _indicatorVisible;
        private bool _indicatorRunning;
        public PODetailViewModel(BMSManager repository, INavigation navigation,string NumberId)
        {
            _navigation = navigation;
            _repository = repository;
            _numberId = NumberId;
            // Runs on the main thread, after the page is made, so the collection and the
            // indicators change on the UI thread.
            Device.BeginInvokeOnMainThread(async () => await ViewPODetail());
        }
        public ObservableCollection<Item> ListItem => _item ?? (_item = new ObservableCollection<Item>());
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
        /// <summary>
        /// After a failure the list keeps what it held before. The indicators are still reset,
        /// because the catch does not return.
        /// </summary>
        public async Task ViewPODetail()
        {
            IndicatorRunning = true;
            IndicatorVisible = true;
            try
            {
                var list = await _repository.PODetail(_numberId);
                // The list is cleared only after the fetch returns, so a repeated call shows the
                // old lines until the new ones arrive.
                ListItem.Clear();
                foreach (var item in list)
                {
                    ListItem.Add(item);
                }
                if (ListItem.Count() == 0)
                {
                    XFToast.ShortMessage("Chưa có dữ liệu");
                }
            }
            catch (Exception)
            {
                XFToast.ShortMessage("Có lỗi xảy ra");
            }
            IndicatorRunning = false;
            IndicatorVisible = false;

        }
      
    }
}

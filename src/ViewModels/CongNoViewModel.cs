/*
 * Loads CongNo records for the signed-in user over a date range into a bindable list, showing a
 * busy indicator while the request runs. The constructor wires the command and starts a first load
 * on the main thread; the command reloads with the current FromDate and ToDate. Both loads clear
 * the list and refill it, so results replace earlier ones rather than add to them.
 */
using PelbeLia.Models;
using PelbeLia.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelbeLia.ViewModels
{
    public class CongNoViewModel : ObservableObject
    {
        private readonly BMSManager _repository;
        private readonly INavigation _navigation;

        /// <summary>
        /// Created on first read of ListItemCN and then reused, so views bound to that property
        /// keep the same collection across reloads.
        /// </summary>
        private ObservableCollection<Models.CongNo> _item;

        public CongNoViewModel(BMSManager repository, INavigation navigation)
        {
            _repository = repository;
            _navigation = navigation;
            ViewCongNoByDateCommand = new Command(async () => await ViewCongNoByDate());
            // Not awaited: the constructor returns first, and the initial load runs later on the
            // main thread.
            Device.BeginInvokeOnMainThread(async () => await ViewCongNoByDateFirst());

        }

        #region PropertyBinding
        public ICommand ViewCongNoByDateCommand { get; set; }


        public ObservableCollection<Models.CongNo> ListItemCN
        {
            get { return _item ?? (_item = new ObservableCollection<Models.CongNo>()); }
        }

        /// <summary>
        /// Both dates start at the moment the view model is built, so the first load covers a range
        /// from now to now unless the dates are changed before it runs.
        /// </summary>
        DateTime _fromDate = DateTime.Now;
        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                OnPropertyChanged("FromDate");

            }
        }


        DateTime _toDate = DateTime.Now;
        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                OnPropertyChanged("ToDate");

            }
        }

        bool _indicatorVisible;
        public bool IndicatorVisible
        {
            get { return _indicatorVisible; }
            set
            {
                _indicatorVisible = value;
                OnPropertyChanged("IndicatorVisible");

            }
        }

        bool _indicatorRunning;
        public bool IndicatorRunning
        {
            get { return _indicatorRunning; }
            set
            {
                _indicatorRunning = value;
                OnPropertyChanged("IndicatorRunning");

            }
        }
        #endregion


        async Task ViewCongNoByDate()
        {
            IndicatorRunning = true;
            IndicatorVisible = true;

            try
            {
                // Reads the user code from application properties; a missing key throws and lands
                // in the catch below as a toast.
                var objectId = Application.Current.Properties["UserCode"].ToString();
                var ds = await _repository.Chitietcongno(objectId, FromDate, ToDate);

                ListItemCN.Clear();
                foreach (var item in ds)
                {
                    ListItemCN.Add(item);
                }
            }
            catch (Exception)
            {
                // The indicators are cleared before returning so the spinner does not keep running
                // after a failure.
                IndicatorRunning = false;
                IndicatorVisible = false;
                XFToast.ShortMessage("Có lỗi xảy ra");
                return;
            }
            IndicatorRunning = false;
            IndicatorVisible = false;

            // The alert appears only when this command-started load succeeds with no records; a
            // failure has already returned above.
            if (ListItemCN.Count() == 0)
            {
                await Application.Current.MainPage.DisplayAlert("", "Chưa có thông tin công nợ", "Đóng");
            }

        }

        /// <summary>
        /// Same as ViewCongNoByDate except that it shows no empty-list alert and clears the
        /// indicators after the catch rather than inside it.
        /// </summary>
        async Task ViewCongNoByDateFirst()
        {
            IndicatorRunning = true;
            IndicatorVisible = true;
            
            try
            {
                var objectId = Application.Current.Properties["UserCode"].ToString();
                var ds = await _repository.Chitietcongno(objectId, FromDate, ToDate);
                
                ListItemCN.Clear();
                foreach (var item in ds)
                {
                    ListItemCN.Add(item);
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

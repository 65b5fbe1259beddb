/*
 * Pages a product list from the repository by search text and price range, and opens an order page
 * for the chosen item. Every load asks for items starting at the current list length and appends
 * what comes back, so searching, filtering and refreshing first clear the list to restart at zero.
 * A counter lets only the latest load add its page, which keeps a slow older response out of a
 * newer list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PelbeLia.Models;
using PelbeLia.Utils;
using Xamarin.Forms;

namespace PelbeLia.ViewModels
{
    public class SearchViewModel : ObservableObject
    {
        private readonly BMSManager _repository;
        private readonly INavigation _navigation;
        private ObservableCollection<Item> _item;
        private Item _selectedItem;
        /// <summary>
        /// _manhom stays empty and is passed as the group code on every load, so the list is not
        /// narrowed to a group.
        /// </summary>
        string _manhom = "";
        string _search = "";
        /// <summary>
        /// Set on every load: on when either price is above zero.
        /// </summary>
        bool FilterPrice;
        /// <summary>
        /// Counts the loads started; only the last one started adds its page.
        /// </summary>
        int _loads;
        bool _isRefreshing;

        double _PriceMin;
        double _PriceMax;
        string _searchText;
        private Command _searchCommand;

        public SearchViewModel(BMSManager repository, INavigation navigation)
        {
            // LoadCharactersCommand loads without clearing the list, so each run appends the next
            // page.
            LoadCharactersCommand = new Command(async () => await LoadListItemAsync());
            SeachByPriceCommand = new Command(FilterListItemAsync);
            _repository = repository;
            _navigation = navigation;
            // The first page starts loading on the main thread once the view model is built, and
            // is not awaited.
            Device.BeginInvokeOnMainThread(async () => await LoadListItemAsync());
        }

        #region Command Binding    
        public Item SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // SelectProduct runs before listeners hear of the change; a null selection pushes
                // no page.
                SelectProduct();
                OnPropertyChanged("SelectedItem");

            }
        }


        public ICommand LoadCharactersCommand { get; set; }

        public ICommand SeachByPriceCommand { get; set; }


        public ObservableCollection<Item> ListItem
        {
            get { return _item ?? (_item = new ObservableCollection<Item>()); }
        }

        public ICommand RefreshCommand
        {
            get
            {
                // A new Command is built on each read of RefreshCommand; it clears the list and
                // reloads from the start.
                return new Command(() =>
                {
                    ListItem.Clear();
                    Device.BeginInvokeOnMainThread(async () => await LoadListItemAsync());
                });
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        public double PriceMin
        {
            get { return _PriceMin; }
            set
            {
                _PriceMin = value;
                OnPropertyChanged("PriceMin");
            }
        }

        public double PriceMax
        {
            get { return _PriceMax; }
            set
            {
                _PriceMax = value;
                OnPropertyChanged("PriceMax");
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Assigning the same text again does nothing; clearing the text to an empty string
                // reloads the full list at once, while other text waits for SearchCommand.
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");

                    if (_searchText == "")
                    {
                        SearchCommand.Execute(null);
                    }
                }

            }
        }

        public ICommand SearchCommand
        {
            get
            {
               // Built once on first read and reused; CanExecuteSearchCommand always returns true,
               // so the command is never disabled.
               _searchCommand = _searchCommand ?? new Command(DoSearchCommandAsync, CanExecuteSearchCommand);
                return _searchCommand;
            }
        }
        private void DoSearchCommandAsync()
        {
            ListItem.Clear();
            Device.BeginInvokeOnMainThread(async () => await LoadListItemAsync());

        }
        private bool CanExecuteSearchCommand()
        {
            return true;
        }
        #endregion



        /// <summary>
        /// Clears the list and queues a load that picks up the current PriceMin and PriceMax.
        /// </summary>
        private void FilterListItemAsync()
        {
            ListItem.Clear();
            Device.BeginInvokeOnMainThread(async () => await LoadListItemAsync());
        }
        public async Task LoadListItemAsync()
        {
            var objectId = "";
            // Example: a page load takes number 1; a search then clears the list and takes number
            // 2; when load 1 returns, 1 does not equal 2 and its page is discarded.
            var load = ++_loads;
            IsRefreshing = true;
            if (PriceMin > 0 || PriceMax > 0)
            {
                FilterPrice = true;
            }
            else
            {
                FilterPrice = false;
            }
            try
            {
                // The list length is the start index: an empty or just-cleared list asks from 0,
                // and one showing 20 items asks from 20.
                var page = await _repository.DanhsachHanghoa(objectId, _manhom, ListItem.Count(), _searchText, FilterPrice, PriceMin, PriceMax);
                // A later load (the next page, a search or a refresh) has started from the list as
                // it was, so this page is dropped.
                if (load != _loads)
                {
                    // Returning here skips the IsRefreshing reset below; the newer load that
                    // superseded this one clears it when it finishes.
                    return;
                }
                // Items are appended in the order the back end returns them.
                foreach (var item in page)
                {
                    ListItem.Add(item);
                }
            }
            catch (Exception)
            {
                // A failure shows a toast and adds nothing; IsRefreshing is still cleared below.
                XFToast.ShortMessage("Có lỗi xảy ra");
            }
            IsRefreshing = false;
        }

        private void SelectProduct()
        {
            if (SelectedItem == null)
            {
                return;
            }

            // The push is not awaited, so the setter returns before the modal page is shown.
            _navigation.PushModalAsync(new Order(SelectedItem));
        }
    }
}

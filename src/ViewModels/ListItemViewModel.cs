/*
 * Drives the product list screen: it loads product groups once, pages products from the repository
 * into ListItem, and keeps a separate cart in ListItemSelect. Every reload path (group change,
 * search, price filter, refresh) clears ListItem and then calls LoadListItemAsync. That method
 * uses the current item count as the paging offset, so clearing first restarts the list from its
 * start. A load counter drops pages from loads that a newer load overtook. Tapping an item opens
 * the Order page, and a confirmed choice comes back through MessagingCenter, where it is merged
 * into the cart by Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;
using PelbeLia.Models;
using System.Threading.Tasks;

namespace PelbeLia.ViewModels
{
    public class ListItemViewModel : Utils.ObservableObject
    {
        private readonly BMSManager _repository;
        private readonly INavigation _navigation;
        public ListItemViewModel(BMSManager repository, INavigation navigation)
        {
            // This command appends the next page after the items already shown, because it does
            // not clear ListItem first as the reload paths do.
            LoadCharactersCommand = new Command(async () => await LoadListItemAsync());
            OpenSearchPageCommand = new Command(OpenSearchPage);
            SeachByPriceCommand = new Command(FilterListItemAsync);
            OpenCheckOutPageCommand = new Command(OpenCheckOutPage);
            _repository = repository;
            _navigation = navigation;
            // Not awaited: the async void method runs to its first await and returns, so the first
            // product load below may start before the group list and its default selection exist.
            LoadGroupProductAsync();
            // Runs on the main thread once the view model is built, so ListItem and IsRefreshing
            // change on the UI thread.
            Device.BeginInvokeOnMainThread(async () => await LoadListItemAsync());
            // The subscriptions are made once per view model instance, with the instance as the
            // subscriber.
            ListHasSelectProduct();
        }
        private ObservableCollection<Item> _item;
        private ObservableCollection<Item> _itemselect;
        private ObservableCollection<Item> _group;
        private Item _selectedItem;
        public Item SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // A non-null item opens the Order modal and then resets the selection to null.
                // That nested set re-enters this setter, where SelectProduct returns at once, so
                // the same row can be tapped again.
                SelectProduct();
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        public ICommand LoadCharactersCommand { get; set; }
        public ICommand OpenSearchPageCommand { get; set; }
        public ICommand OpenCheckOutPageCommand { get; set; }
        public ICommand SeachByPriceCommand { get; set; }
        /// <summary>
        /// The collection is created on first access and never replaced, so bindings keep the same
        /// instance through every Clear.
        /// </summary>
        public ObservableCollection<Item> ListItem => _item ?? (_item = new ObservableCollection<Item>());
        public ObservableCollection<Item> ListItemSelect => _itemselect ?? (_itemselect = new ObservableCollection<Item>());
        public IList<Item> GroupProduct => _group ?? (_group = new ObservableCollection<Item>());
        public ICommand RefreshCommand
        {
            // A new Command is built on each get. Clearing before the load makes the next request
            // start at offset zero.
            get { return new Command(() => {
                ListItem.Clear();
                Device.BeginInvokeOnMainThread(async () => await LoadListItemAsync());
            } ); }
            
        }
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        /// <summary>
        /// The first entry is a local all-groups item with an empty Id, and the fetched groups
        /// follow it. If the fetch fails, only that entry remains.
        /// </summary>
        private async void LoadGroupProductAsync()
        {
            var item = new Item();
            item.Name = "Tất cả nhóm hàng";
            item.Id = "";
            GroupProduct.Add(item);
            try
            {
                var getAll = await _repository.DanhsachNhomhang();
                foreach (var group in getAll)
                {
                    GroupProduct.Add(group);
                }
            }
            catch (Exception)
            {
                Utils.XFToast.ShortMessage("Có lỗi xảy ra");
            }
            // This sets the field, not the property, so picking the default raises no change
            // notification and starts no reload.
            selectedListGroup = GroupProduct[0];

        }
        private string _manhom = "";
        private Item selectedListGroup;
        public Item SelectedGroupProduct
        {
            get { return selectedListGroup; }
            set
            {
                // Only a real change reloads. The list is cleared so that the load starts from
                // offset zero in the new group.
                if (selectedListGroup != value)
                {
                    selectedListGroup = value;
                    OnPropertyChanged(nameof(SelectedGroupProduct));
                    ListItem.Clear();
                    Device.BeginInvokeOnMainThread(async () => await LoadListItemAsync());
                }
            }
        }
        /// <summary>
        /// Bound to the price search. The bounds themselves are read from PriceMin and PriceMax
        /// inside LoadListItemAsync.
        /// </summary>
        private void FilterListItemAsync()
        {
            ListItem.Clear();
            Device.BeginInvokeOnMainThread(async () => await LoadListItemAsync());
        }

        private string _PriceMin;
        public string PriceMin
        {
            get { return _PriceMin; }
            set { _PriceMin = value; OnPropertyChanged(nameof(PriceMin)); }
        }
        private string _PriceMax;
        public string PriceMax
        {
            get { return _PriceMax; }
            set { _PriceMax = value; OnPropertyChanged(nameof(PriceMax)); }
        }
        private string _searchText;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged(nameof(SearchText));
                    // Emptying the search box reloads at once. Any other text waits until
                    // SearchCommand is run.
                    if(_searchText=="")
                    {
                        SearchCommand.Execute(null);
                    }
                }
            }
        }
        private string _TextSwitch="Tất cả";
        public string TextSwitch
        {
            get { return _TextSwitch; }
            set
            {

                _TextSwitch = value;
                OnPropertyChanged(nameof(TextSwitch));
            }
        }
        private Command _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                // The command is built once and cached, and it can always run.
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
        public bool _IsBusy;
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }
        public bool _IsHave;
        public bool IsHave
        {
            get
            {
                return _IsHave;
            }
            set
            {
                _IsHave = value;
                // Changing the in-stock switch only updates its label. The list is not reloaded,
                // so the filter applies to items loaded from then on.
                ChangeTextSwitch();
                OnPropertyChanged(nameof(IsHave));
            }
        }
        public void  ChangeTextSwitch()
        {
            if(IsHave)
            {
                TextSwitch = "Hiện có";
            }
            else
            {
                TextSwitch = "Tất cả";
            }
        }
        /// <summary>
        /// This flag is sent to the repository and is true only when a positive maximum price is
        /// given.
        /// </summary>
        private bool FilterPrice = false;
        /// <summary>
        /// Counts the loads started; only the last one started adds its page.
        /// </summary>
        private int _loads;
        /// <summary>
        /// Fetches the next page for the current user, group, search text and price range, and
        /// appends it, with ListItem.Count() as the offset. Example: with 20 items shown it asks
        /// for items after those 20; after a Clear it asks from 0.
        /// </summary>
        public async Task LoadListItemAsync()
        {

            // Example: a load starts as number 1, then a refresh clears the list and starts load
            // 2. When load 1 returns, 1 != 2 and its page is dropped.
            var load = ++_loads;
            try
            {
                // The indexer throws if UserCode was never stored, and the catch below handles
                // that.
                var user = App.Current.Properties["UserCode"] as string;
                if (selectedListGroup != null)
                {
                    _manhom = selectedListGroup.Id;
                }
                double priceMin;
                if (PriceMin == "" || PriceMin == null)
                {
                    priceMin = 0;
                }
                else
                {
                    priceMin = Convert.ToDouble(PriceMin);
                }
                double priceMax;
                if (PriceMax == "" || PriceMax == null)
                {
                    priceMax = 0;
                }
                else
                {
                    priceMax = Convert.ToDouble(PriceMax);
                }
                // Example: PriceMin empty and PriceMax "500" give 0 and 500, so the filter is on.
                // An empty PriceMax gives 0 and turns the filter off, whatever PriceMin is.
                if(( priceMin >= 0)&&(priceMax>0))
                {
                    FilterPrice = true;
                }
                else
                {
                    FilterPrice = false;
                }
                // This is set only after both bounds parse. The finally block clears it again on
                // every path, including a dropped page.
                IsRefreshing = true;
                // SearchText is sent as typed.
                var page = await _repository.DanhsachHanghoa(user, _manhom,ListItem.Count() , SearchText,FilterPrice,priceMin,priceMax);
                // A later load (the next page, a search, a refresh or another group) has started
                // from the list as it was, so this page is dropped.
                if (load != _loads)
                {
                    return;
                }
                foreach (var item in page)
                {
                    // Null entries are skipped. IsEmpty marks items with no positive stock, and
                    // when IsHave is on only items with IsEmpty false are added.
                    if(item!=null)
                    {
                        if (item.Instock > 0)
                        {
                            item.IsEmpty = false;
                        }
                        else
                        {
                            item.IsEmpty = true;
                        }
                        if (!IsHave)
                        {
                            ListItem.Add(item);
                        }
                        if (IsHave)
                        {
                            if (item.IsEmpty == false)
                            {
                                ListItem.Add(item);
                            }
                        }
                    }
                    
                }

            }
            catch (Exception)
            {
                IsRefreshing = false;
                Utils.XFToast.ShortMessage("Có lỗi xảy ra");
            }
            finally
            {
                IsRefreshing = false;
                IsBusy = false;

            }
        }
        private void OpenSearchPage()
        {
            _navigation.PushAsync(new SearchPage());
        }
        public void OpenCheckOutPage()
        {
            // The checkout page is handed the cart collection instance itself.
            _navigation.PushAsync(new CheckOut(ListItemSelect));
        }
        private void SelectProduct()
        {
            if(SelectedItem==null)
            {
                return;
            }
            _navigation.PushModalAsync(new Order(SelectedItem));
            SelectedItem = null;
        }
        public void ListHasSelectProduct()
        {
            // Merges an ordered item into the cart by Id. An existing row takes the new price,
            // quantity, unit and note; otherwise the received Item is added. Example: ordering the
            // same product twice leaves one row that holds the second quantity.
            MessagingCenter.Subscribe<System.Object, Item>(this, "PurchaseOrder", (sender, arg) =>
            {
                var checkListItem = ListItemSelect.FirstOrDefault(f => f.Id == arg.Id);
                if (checkListItem != null)
                {
                    checkListItem.PriceSelect = arg.PriceSelect;
                    checkListItem.Qty = arg.Qty;
                    checkListItem.UnitSelect = arg.UnitSelect;
                    checkListItem.Note = arg.Note;
                }
                else
                {
                    ListItemSelect.Add(arg);
                }
            });
            // The bool payload is ignored, and any such message empties the cart.
            MessagingCenter.Subscribe<System.Object, bool>(this, "ClearListSelect", (sender, arg) =>
            {
                ListItemSelect.Clear();
            });
           
            

        }
    }
    
}

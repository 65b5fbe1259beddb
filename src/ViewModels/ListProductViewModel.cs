/*
 * Shows product groups from the repository and opens the product list page when a group is tapped.
 * Canload limits how many times LoadGroupProductAsync appends: it loads while Canload is at most
 * 1, and it adds one each time a fetch returns fewer than 50 groups. RefreshCommand resets the
 * counter and replaces the list with a fresh fetch.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;
using PelbeLia.Models;

namespace PelbeLia.ViewModels
{
    class ListProductViewModel : Utils.ObservableObject
    {
        private readonly BMSManager _repository;
        private readonly INavigation _navigation;
        public ListProductViewModel(BMSManager repository, INavigation navigation)
        {
            LoadCharactersCommand = new Command(LoadGroupProductAsync);
            _repository = repository;
            _navigation = navigation;
            LoadGroupProductAsync();

        }
        private ObservableCollection<Item> _item;
        private Item _selectedCharacter;
        public string Title => "Contacts";
        public Item SelectedCharacter
        {
            get { return _selectedCharacter; }
            set
            {
                // Setting a group opens the product list page, and the selection stays set.
                _selectedCharacter = value;
                OpenListItemPage();
                OnPropertyChanged(nameof(SelectedCharacter));
            }
        }

        public ICommand LoadCharactersCommand { get; set; }

        public ObservableCollection<Item> ListItem => _item ?? (_item = new ObservableCollection<Item>());

        /// <summary>
        /// Example: a first fetch of 30 groups makes this 1, and a second call still loads and
        /// makes it 2. Later calls do nothing until a refresh resets it. A fetch of 50 or more
        /// leaves it unchanged.
        /// </summary>
        int Canload;
        /// <summary>
        /// Appends without clearing, so each allowed call adds the fetched groups after those
        /// already shown.
        /// </summary>
        private async void LoadGroupProductAsync()
        {
            if (Canload <= 1)
            {
                var groups = await _repository.DanhsachNhomhang();
                if (groups.Count() < 50)
                {
                    Canload++;
                }
                foreach (var item in groups)
                {
                    ListItem.Add(item);
                }
            }
            
        }
        public ICommand RefreshCommand
        {
            get
            {
                // A new Command is made on each get. The list is cleared only after the fetch
                // returns, so the old groups stay visible in the meantime.
                return new Command(async () =>
                {
                    IsRefreshing = true;
                    Canload = 0;
                    var groups = await _repository.DanhsachNhomhang();
                    if (groups.Count() < 50)
                    {
                        Canload++;
                    }
                    ListItem.Clear();
                    foreach (var item in groups)
                    {
                        ListItem.Add(item);
                    }
                    IsRefreshing = false;
                });
            }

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
        private void OpenListItemPage()
        {
            if (SelectedCharacter == null)
            {
                return;
            }

            // The page is opened without the chosen group's Id.
            var page = new ListItem();


            _navigation.PushAsync(page);

        }
    }
}

/*
 * Backs a checkout screen that lists the items chosen for a purchase order, keeps their total
 * price and list height current, and sends the order with an optional location and photo. The
 * constructor takes the caller's item collection, wires the commands, subscribes to
 * "PurchaseOrder" messages and computes the total and height once. Removing an item or receiving
 * that message recomputes both. GetLocation and GetCamera fill the private fields Address, Pos and
 * imgPurchase. UploadData passes these to the repository and, after a successful save, clears them
 * and broadcasts "ClearListSelect".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using Xamarin.Forms;
using PelbeLia.Models;
using System.Windows.Input;
using Plugin.Geolocator;
using Plugin.Media;
namespace PelbeLia.ViewModels
{
    public class CheckOutViewModel : Utils.ObservableObject
    {
        private readonly BMSManager _repository;
        private readonly INavigation _navigation;
        /// <summary>
        /// Holds the caller's collection itself, not a copy, so removals made here are seen by
        /// every other holder of the same collection.
        /// </summary>
        private ObservableCollection<Item> _listitem;
        public CheckOutViewModel(BMSManager repository, INavigation navigation, ObservableCollection<Item> listitem)
        {
            _repository = repository;
            _navigation = navigation;
            DeleteCommand = new Command<Item>(DeleteExec);
            UpdateCommand = new Command<Item>(UpdateExec);
            UploadDataCommand = new Command(UploadData);
            GetLocationCommand = new Command(GetLocation);
            GetCameraCommand = new Command(GetCamera);
            _listitem = listitem;
            // Subscribes before the first calculation. The two calls after it set TotalMoney and
            // HeightListView for the list as it arrives, since nothing else computes them until an
            // item is removed or a message comes in.
            ListHasSelectProduct();
            CalTotalMoney();
            CalHeightListView();
        }
        public ICommand DeleteCommand { get; set; }
        public ICommand UpdateCommand { get; set; }
        public ICommand UploadDataCommand { get; set; }

        public ICommand GetLocationCommand { get; set; }

        public ICommand GetCameraCommand { get; set; }

        private double _totalMoney;

        public double TotalMoney
        {
            get { return _totalMoney; }
            set
            {
                _totalMoney = value;
                OnPropertyChanged("TotalMoney");
            }
        }

        private Item _selectedItem;

        public Item SelectedItem
        {
            get
            {
                return _selectedItem;
            }

            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Sums PriceSelect times Qty over every item. For example, items at 20000 x 2 and 15000 x
        /// 1 give 55000. An empty list sets 0 explicitly.
        /// </summary>
        public void CalTotalMoney()
        {
            if (ListItem.Count > 0)
            {
                double total = 0;
                foreach (var item in ListItem)
                {
                    total = total + (item.PriceSelect * item.Qty);
                }
                TotalMoney = total;
            }
            else
            {
                TotalMoney = 0;
            }
        }
        public void CalHeightListView()
        {
            // Each row is given a fixed 130 units, so the list height grows linearly with the
            // item count: 3 items give 390, an empty list 0.
            HeightListView = ListItem.Count() * 130;
        }
        /// <summary>
        /// The getter creates an empty collection when the backing field is null, so the
        /// calculations never see null. Assigning a new collection does not recompute the total or
        /// height; callers must call CalTotalMoney and CalHeightListView themselves.
        /// </summary>
        public ObservableCollection<Item> ListItem
        {
            get
            { return _listitem ?? (_listitem = new ObservableCollection<Item>()); }
            set
            {
                _listitem = value;
                OnPropertyChanged("ListItem");
            }
        }

        /// <summary>
        /// The item is removed only if the user confirms the prompt naming it; a declined prompt
        /// leaves the list, total and height unchanged.
        /// </summary>
        public async void DeleteExec(Item item)
        {
            var answer = await Application.Current.MainPage.DisplayAlert("", "Bạn muốn xóa mặt hàng '" + item.Name + "'", "Có", "Không");
            if (answer)
            {
                ListItem.Remove(item);
                CalTotalMoney();
                CalHeightListView();
            }
        }
        /// <summary>
        /// Opens the Order page modally for the tapped item, and does nothing for a null parameter.
        /// Nothing is recomputed here; the total and height change only when a "PurchaseOrder"
        /// message arrives.
        /// </summary>
        public async void UpdateExec(Item item)
        {
            if (item == null)
                return;
            await _navigation.PushModalAsync(new Order(item));

        }
        public void ListHasSelectProduct()
        {
            // The sender and Item carried by the message are ignored. Both values are recomputed
            // from ListItem as it stands when the message arrives.
            MessagingCenter.Subscribe<object, Item>(this, "PurchaseOrder", (sender, arg) =>
            {
                CalTotalMoney();
                CalHeightListView();
            });
        }

        //Xử lý uploaddata des
        private bool _indicatorVisible;

        /// <summary>
        /// IndicatorVisible and IndicatorRunning are always set together in this class. They turn
        /// on at the start of an upload or a location fetch and turn off on every exit path after
        /// that.
        /// </summary>
        public bool IndicatorVisible
        {
            get { return _indicatorVisible; }
            set
            {
                _indicatorVisible = value;
                OnPropertyChanged("IndicatorVisible");
            }
        }

        private bool _indicatorRunning;

        public bool IndicatorRunning
        {
            get { return _indicatorRunning; }
            set
            {
                _indicatorRunning = value;
                OnPropertyChanged("IndicatorRunning");
            }
        }

        private bool _imageCameraIsVisible;

        public bool ImageCameraIsVisible
        {
            get { return _imageCameraIsVisible; }
            set
            {
                _imageCameraIsVisible = value;
                OnPropertyChanged("ImageCameraIsVisible");
            }
        }

        private byte[] _imageCamera;

        /// <summary>
        /// Refers to the same array as imgPurchase, for display only; both are cleared after a
        /// successful upload.
        /// </summary>
        public byte[] ImageCamera
        {
            get { return _imageCamera; }
            set
            {
                _imageCamera = value;
                OnPropertyChanged("ImageCamera");
            }
        }

        private string _positioncurrent;

        /// <summary>
        /// Text of the last resolved address; VisiblePositioncurrent controls whether it is shown.
        /// </summary>
        public string Positioncurrent
        {
            get { return _positioncurrent; }
            set
            {
                _positioncurrent = value;
                OnPropertyChanged("Positioncurrent");
            }
        }
        private int _heightListView;
        public int HeightListView
        {
            get { return _heightListView; }
            set
            {
                _heightListView = value;
                OnPropertyChanged("HeightListView");
            }
        }
        private bool _visiblePositioncurrent;

        public bool VisiblePositioncurrent
        {
            get { return _visiblePositioncurrent; }
            set
            {
                _visiblePositioncurrent = value;
                OnPropertyChanged("VisiblePositioncurrent");
            }
        }

        /// <summary>
        /// An empty list gets a toast and no prompt. Otherwise, after the user confirms, a false
        /// result or an exception from savePurchaseOrder shows an error toast and keeps the
        /// location and photo for another try. On success, TotalMoney and the pending fields are
        /// reset, but ListItem itself is not cleared here; that is left to whoever handles
        /// "ClearListSelect".
        /// </summary>
        public async void UploadData()
        {
            if (ListItem.Count > 0)
            {
                var answer = await Application.Current.MainPage.DisplayAlert("", "Bạn muốn gửi dữ liệu lên hệ thống", "Có", "Không");
                if (answer)
                {
                    IndicatorRunning = true;
                    IndicatorVisible = true;
                    // Requires a "UserCode" entry in Application.Current.Properties, because the
                    // dictionary indexer throws for a missing key. This read sits outside the try
                    // block.
                    var usercode = Application.Current.Properties["UserCode"].ToString();
                    var note = "";
                    // Address, Pos and imgPurchase are sent as they are. Each may still be null if
                    // no location or photo was taken, and the note is always empty from this
                    // screen.
                    var saved = false;
                    try
                    {
                        saved = await _repository.savePurchaseOrder(usercode, note, ListItem, Address, Pos, imgPurchase);
                    }
                    catch (Exception)
                    {
                        // A request that fails (no network) is told like a refused one, below.
                    }
                    if (saved)
                    {
                        IndicatorRunning = false;
                        IndicatorVisible = false;
                        // Sent with a true payload once the order is saved, before the local
                        // fields are reset.
                        MessagingCenter.Send<object, bool>(this, "ClearListSelect", true);
                        TotalMoney = 0;
                        VisiblePositioncurrent = false;
                        Positioncurrent = "";
                        Address = null;
                        Pos = null;
                        ImageCamera = null;
                        imgPurchase = null;
                        ImageCameraIsVisible = false;
                        Utils.XFToast.ShortMessage("Tạo đơn hàng thành công");
                    }
                    else
                    {
                        IndicatorRunning = false;
                        IndicatorVisible = false;
                        Utils.XFToast.ShortMessage("Có lỗi xảy ra");
                    }

                }
            }
            else
            {
                Utils.XFToast.ShortMessage("Chưa có sản phẩm trong đơn hàng");
            }
        }
        /// <summary>
        /// Pending values for the next upload. Each stays null until GetLocation or GetCamera
        /// succeeds and is reset to null after a successful save.
        /// </summary>
        private string Address;
        private string Pos;
        private byte[] imgPurchase;
        /// <summary>
        /// Requests a position with a desired accuracy of 50 metres and a 10-second timeout. The
        /// nested try blocks choose the message. A failure while getting the position asks the user
        /// to turn on GPS. A failure during address lookup reports that the location information
        /// could not be fetched. The outer block catches failures while setting up the locator.
        /// </summary>
        public async void GetLocation()
        {
            IndicatorRunning = true;
            IndicatorVisible = true;
            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 50;
                try
                {
                    var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                    if (position == null)
                    {
                        IndicatorRunning = false;
                        IndicatorVisible = false;
                        return;
                    }
                    //lat, lng lay duoc
                    try
                    {
                        // Pos is set before the address lookup, so the coordinates are kept even
                        // if the lookup fails or finds nothing. ToString uses the current culture,
                        // so the decimal separator follows the device settings.
                        Pos = position.Latitude.ToString() + ";" + position.Longitude.ToString();
                        var address = (await locator.GetAddressesForPositionAsync(position)).FirstOrDefault();
                        if (address == null)
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Không tìm thấy vị trí", "Đóng");
                            IndicatorRunning = false;
                            IndicatorVisible = false;
                            return;
                        }
                        // Joins four address parts with commas; a missing part leaves an empty
                        // slot, for example "12,,District,Country".
                        Address = address.FeatureName + "," + address.Thoroughfare + "," + address.Locality + "," + address.CountryName;
                        await Application.Current.MainPage.DisplayAlert("", "Lấy vị trí thành công", "Đóng");
                        Positioncurrent = Address;
                        VisiblePositioncurrent = true;
                    }
                    catch (Exception)
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Lấy thông tin vị trí không thành công", "Đóng");
                    }
                    IndicatorRunning = false;
                    IndicatorVisible = false;
                }
                catch (Exception)
                {
                    IndicatorRunning = false;
                    IndicatorVisible = false;
                    await Application.Current.MainPage.DisplayAlert("", "Vui lòng bật định vị vị trí GPS", "Đóng");
                }
            }
            catch (Exception)
            {
                IndicatorRunning = false;
                IndicatorVisible = false;
                await Application.Current.MainPage.DisplayAlert("", "Lấy thông tin vị trí không thành công", "Đóng");
            }
        }
        /// <summary>
        /// Checks that a camera is available and can take photos before capturing. The photo is
        /// medium size and saved under the "PelbeLia" directory, named from a Stopwatch timestamp
        /// so each capture gets a distinct name. A cancelled capture returns null and leaves any
        /// earlier photo in place.
        /// </summary>
        public async void GetCamera()
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("", "Camera không hoạt động", "Đóng");
                return;
            }
            try
            {
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                    Directory = "PelbeLia",
                    Name = System.Diagnostics.Stopwatch.GetTimestamp() + ".jpg"
                });
                if (file == null)
                    return;
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        using (var photo = file.GetStream())
                        {
                            photo.CopyTo(stream);
                        }
                        // The file is disposed only after its stream has been copied into memory
                        // and closed, so the bytes in imgPurchase no longer depend on it.
                        file.Dispose();
                        imgPurchase = stream.ToArray();
                        ImageCamera = imgPurchase;
                        ImageCameraIsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("", "Chụp ảnh không thành công", "Đóng");
            }
        }
    }
}

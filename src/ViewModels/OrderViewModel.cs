/*
 * Backs the order dialog for one product: it builds the selectable units from the item's up to
 * three unit and price pairs, preselects one, and validates the chosen quantity before confirming.
 * A confirmed choice is sent as a new Item on the PurchaseOrder message. It is also written back
 * to the Item passed in, whose Qty and PriceSelect the constructor and ListUnit read to restore
 * the choice when the dialog opens for it again. Dismissing or confirming closes the modal.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Windows.Input;
using PelbeLia.Models;
using System.Collections.ObjectModel;

using System.Linq;

namespace PelbeLia.ViewModels
{
    public class OrderViewModel : Utils.ObservableObject
    {
        private Item _item;
        private double _priceProduct;
        private ObservableCollection<Unit> _unit;

        private readonly INavigation _navigation;

        public OrderViewModel(Item item, INavigation navigation)
        {
            _item = item;
            // A zero Qty keeps the default quantity of 1, while a non-zero one restores the
            // quantity chosen last time.
            if(item.Qty !=0)
            {
                _numberProduct = item.Qty;
            }
            // This runs before the commands exist. It sets SelectPickerUnit, which also sets
            // PriceProduct.
            ListUnit(_item);
            _navigation = navigation;
            DismissProduct = new Command(OnDismissProductAsync);
            ConfirmSelectProduct = new Command(OnConfirmSelectProduct);
        }
        public ICommand DismissProduct { get; set; }
        public ICommand ConfirmSelectProduct { get; set; }
        public async void OnDismissProductAsync()
        {         
            await _navigation.PopModalAsync();


        }
        /// <summary>
        /// The checks run in order and only the first failure is reported: zero quantity, then no
        /// unit, then stock. On iOS the message is an alert on the main thread, and elsewhere it is
        /// a toast. The dialog stays open on any failure.
        /// </summary>
        public async void OnConfirmSelectProduct()
        {
            if(NumberProduct==0)
            {
                if (Device.OS == TargetPlatform.iOS)
                {

                    Device.BeginInvokeOnMainThread(delegate {
                        Application.Current.MainPage.DisplayAlert("", "Số lượng phải lớn hơn 0", "Ok");
                    });

                }
                else
                {

                    Utils.XFToast.ShortMessage("Số lượng phải lớn hơn 0");
                }
            }
            else if(_selectedUnit==null)
            {
                if (Device.OS == TargetPlatform.iOS)
                {

                    Device.BeginInvokeOnMainThread(delegate {
                        Application.Current.MainPage.DisplayAlert("", "Chưa chọn quy cách", "Ok");
                    });

                }
                else
                {

                    Utils.XFToast.ShortMessage("Chưa chọn quy cách");
                }
            }
            else if(NumberProduct*_selectedUnit.Ex> OrderItem.Instock)
            {
                if (Device.OS == TargetPlatform.iOS)
                {

                    Device.BeginInvokeOnMainThread(delegate {
                        Application.Current.MainPage.DisplayAlert("", "Số lượng hàng hiện có không đủ", "Ok");
                    });

                }
                else
                {

                    Utils.XFToast.ShortMessage("Số lượng hàng hiện có không đủ");
                }
            }
            else
            {
                // The message carries a new Item, so the cart row is a separate object from the
                // list row. It keeps the chosen unit name and price, all three unit options, and
                // the stock.
                var itemSelect = new Item
                {
                    IMG = OrderItem.IMG,
                    Name = OrderItem.Name,
                    Id = OrderItem.Id,
                    UnitSelect = _selectedUnit.UnitFiled,
                    Unit = OrderItem.Unit,
                    Unit2 = OrderItem.Unit2,
                    Unit3 = OrderItem.Unit3,
                    Ex2 = OrderItem.Ex2,
                    Ex3 = OrderItem.Ex3,
                    Qty = NumberProduct,
                    PriceSelect = _selectedUnit.PriceFiled,
                    Price = OrderItem.Price,
                    Price2 = OrderItem.Price2,
                    Price3 = OrderItem.Price3,
                    Note = NoteEditor,
                    Instock =OrderItem.Instock

                };
                // Writing the choice back to the original item lets the next dialog for it start
                // with this quantity and unit.
                OrderItem.Qty = NumberProduct;
                OrderItem.PriceSelect = _selectedUnit.PriceFiled;
                OrderItem.UnitSelect = _selectedUnit.UnitFiled;
                // ListItemViewModel receives this message and merges the item into its cart by Id.
                MessagingCenter.Send<System.Object, Item>(this, "PurchaseOrder", itemSelect);
                Utils.XFToast.ShortMessage("Đã chọn sản phẩm thành công");
                await _navigation.PopModalAsync();
            }
            
        }
        public Item OrderItem
        {
            get
            {
                return _item ?? (_item = new Item());
            }
        }
        public double PriceProduct
        {
            get { return _priceProduct; }
            set { _priceProduct = value; OnPropertyChanged(nameof(PriceProduct)); }
        }
        private double _numberProduct=1;
        public double NumberProduct
        {
            get { return _numberProduct; }
            set
            {
                _numberProduct = value;
                OnPropertyChanged(nameof(NumberProduct));
            }
        }
        private string _noteEditor;
        public string NoteEditor
        {
            get { return _noteEditor; }
            set { _noteEditor = value; OnPropertyChanged(nameof(NoteEditor)); }
        }
        private string _exUnit;
        public string ExUnit
        {
            get { return _exUnit; }
            set { _exUnit = value; OnPropertyChanged(nameof(ExUnit)); }
        }
        public IList<Unit> UnitProduct => _unit ?? (_unit = new ObservableCollection<Unit>());

        /// <summary>
        /// Builds up to three Unit entries. The first is the base unit with Ex 1, and the second
        /// and third carry their own Ex factors and price notes. A unit is offered only if its
        /// price is non-zero and its name is not empty, so the picker lists base, second and third
        /// in that order with any left-out ones skipped.
        /// </summary>
        private void ListUnit(Item item)
        {
            var unit1 = new Unit();
            unit1.UnitFiled = item.Unit;
            unit1.PriceFiled = item.Price;                       
            unit1.Ex = 1;
            
            unit1.ExNote = "-1";
            unit1.UnitDisplayField = item.Unit;
            var unit2 = new Unit();
            unit2.PriceFiled = item.Price2;
            unit2.Ex = item.Ex2;
            unit2.ExNote = item.NotePrice2;
            unit2.UnitFiled = item.Unit2;
            
            if(item.Unit !=""&&item.Unit!=null)
            {
                // Example: with Unit bottle, Unit2 case and Ex2 24, the label reads case/24
                // bottle.
                unit2.UnitDisplayField = item.Unit2 + "/" + unit2.Ex + " " + unit1.UnitFiled;
            }
            else
            {
                unit2.UnitDisplayField = unit2.UnitFiled;
            }
            var unit3 = new Unit();
            unit3.PriceFiled = item.Price3;
            unit3.Ex = item.Ex3;
            unit3.ExNote = item.NotePrice3;
            unit3.UnitFiled = item.Unit3;
            
            if (item.Unit != "" && item.Unit != null)
            {
                unit3.UnitDisplayField = item.Unit3 + "/" + unit3.Ex + " " + unit1.UnitFiled;
            }
            else if(item.Unit==""||item.Unit==null)            
            {
                // With no base unit, the third unit is described against the second, using the
                // second unit's factor. Example: with Unit2 pack, Ex2 6 and Unit3 box, the label
                // reads box/6 pack.
                if (item.Unit2 != "" && item.Unit2 != null)
                {
                    unit3.UnitDisplayField = item.Unit3 + "/" + unit2.Ex + " " + unit2.UnitFiled;
                }
                else
                    unit3.UnitDisplayField = item.Unit3;
            }
            else
            {
                unit3.UnitDisplayField = item.Unit3;
            }                                         

            if(unit1.PriceFiled!=0 && unit1.UnitFiled != "")
            {
                UnitProduct.Add(unit1);
               
            }
            if (unit2.PriceFiled != 0 && unit2.UnitFiled != "")
            {
                UnitProduct.Add(unit2);
                
            }
            if (unit3.PriceFiled != 0 && unit3.UnitFiled != "")
            {
                UnitProduct.Add(unit3);
                
            }
            // Stock status label: the first text when Instock is positive; otherwise the
            // IsPurchase flag picks between the other two texts.
            if (item.Instock > 0)
            {
                ExUnit = "Còn hàng";

            }
            else if(item.IsPurchase==true)
            {
                ExUnit = "Hàng sắp về";
            }
            else
            {
                ExUnit = "Hết hàng";
            }
            // No unit is selected when every unit was left out, meaning all prices are zero or
            // all names are empty.
            if(item.PriceSelect==0)
            {
                SelectPickerUnit = UnitProduct.FirstOrDefault();
            }
            else
            {
                // A previously chosen unit is found by price, not by name, so when two units share
                // a price the first of them is chosen.
                var unit = UnitProduct.FirstOrDefault(f => f.PriceFiled == item.PriceSelect);
                var index = UnitProduct.IndexOf(unit);
                SelectPickerUnit = UnitProduct[index];

            }
          
           
        }
        /// <summary>
        /// A change is raised only when the value differs. SelectUnit sets this to 0 when no unit
        /// is selected.
        /// </summary>
        private int unitSelectedIndex = 1;
        public int UnitSelectedIndex
        {

            get => unitSelectedIndex;

            set
            {
                if (unitSelectedIndex != value)
                {
                    unitSelectedIndex = value;
                    OnPropertyChanged(nameof(UnitSelectedIndex));
                }
            }
        }
        private Unit _selectedUnit;

        /// <summary>
        /// Every set, including the one from ListUnit, refreshes PriceProduct through SelectUnit.
        /// </summary>
        public Unit SelectPickerUnit
        {
            get { return _selectedUnit; }
            set
            {
                _selectedUnit = value;

                OnPropertyChanged(nameof(SelectPickerUnit));
                SelectUnit();
            }
        }
        /// <summary>
        /// With no unit the shown price is 0. Otherwise it is the unit's own price, not multiplied
        /// by the quantity.
        /// </summary>
        public void SelectUnit()
        {
            if (_selectedUnit == null)
            {
                PriceProduct = 0;
                UnitSelectedIndex = 0;
            }
            else
            {
                PriceProduct = _selectedUnit.PriceFiled;
            }
        }
    }
        
}

/*
 * Describes one product line as bindable properties: identity and group, up to three units with
 * matching price, Ex and note values, stock, quantity and total, an optional image, and several
 * display flags. Every setter stores the value and raises PropertyChanged with the property name,
 * even when the value is unchanged. The same type carries the item list fetched page by page, the
 * list sent with an order and the lines returned for an order's detail.
 */
using PelbeLia.Utils;
using System;
using System.Xml.Serialization;

namespace PelbeLia.Models
{
    public class Item : ObservableObject
    {
        /// <summary>
        /// Backing fields are private, so every change passes through a setter and notifies
        /// listeners.
        /// </summary>
        private string idField;

        private string group_IDField;

        private string codeField;

        private string nameField;

        private string unitField;

        private string unit2Field;

        private string unit3Field;

        private double priceField;

        /// <summary>
        /// Numeric fields start at 0 until set, so an unset price or quantity reads as zero rather
        /// than as missing.
        /// </summary>
        private double qtyField;

        private double totalField;

        private double instockField;

        private string noteField;

        private double price2Field;

        private double ex2Field;

        private double price3Field;

        private double ex3Field;

        private string notePrice2Field;

        private string notePrice3Field;

        private int indexField;

        private byte[] iMGField;

        private bool isPurchaseField;

        /// <summary>
        /// IsPurchase, IsHighlight, IsEmpty, IsMobi and IsToggledSelectProduct are independent
        /// flags that start false; no setter here changes another.
        /// </summary>
        private bool isHighlightField;

        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
                OnPropertyChanged("Id");
            }
        }

        private bool isMobiField;

        /// <summary>
        /// priceFieldSelect and unitFieldSelect, declared further down, back PriceSelect and
        /// UnitSelect; these are kept apart from Price and Unit, so setting a selection leaves the
        /// base unit and price untouched and the reverse.
        /// </summary>
        private double priceFieldSelect;

        /// <summary>
        /// Nothing in this class links UnitSelect to Unit, Unit2 or Unit3, or checks that it names
        /// one of them.
        /// </summary>
        public string UnitSelect
        {
            get { return unitFieldSelect; }
            set { unitFieldSelect = value;
                OnPropertyChanged("UnitSelect");
            }
        }

        public double PriceSelect
        {
            get { return priceFieldSelect; }
            set { priceFieldSelect = value;
            OnPropertyChanged("PriceSelect");
            }
        }


        private string unitFieldSelect;

        public string Group_ID
        {
            get
            {
                return this.group_IDField;
            }
            set
            {
                this.group_IDField = value;
                OnPropertyChanged("Group_ID");
            }
        }


        /// <summary>
        /// Code, Name and Id are plain strings with no checks; null and duplicates are accepted.
        /// </summary>
        public string Code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
                OnPropertyChanged("Code");
            }
        }

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
                OnPropertyChanged("Name");
            }
        }

        public string Unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
                OnPropertyChanged("Unit");
            }
        }

        public string Unit2
        {
            get
            {
                return this.unit2Field;
            }
            set
            {
                this.unit2Field = value;
                OnPropertyChanged("Unit2");
            }
        }

        public string Unit3
        {
            get
            {
                return this.unit3Field;
            }
            set
            {
                this.unit3Field = value;
                OnPropertyChanged("Unit3");
            }
        }

        /// <summary>
        /// Price, Qty and Total are independent stored values: setting Price or Qty does not
        /// recompute Total, so with Price 10 and Qty 3 Total stays whatever was last assigned until
        /// something sets it to 30.
        /// </summary>
        public double Price
        {
            get
            {
                return this.priceField;
            }
            set
            {
                this.priceField = value;
                OnPropertyChanged("Price");
            }
        }

        public double Qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
                OnPropertyChanged("Qty");
            }
        }

        public double Total
        {
            get
            {
                return this.totalField;
            }
            set
            {
                this.totalField = value;
                OnPropertyChanged("Total");
            }
        }

        /// <summary>
        /// Instock is stored only; nothing here compares Qty against it.
        /// </summary>
        public double Instock
        {
            get
            {
                return this.instockField;
            }
            set
            {
                this.instockField = value;
                OnPropertyChanged("Instock");
            }
        }

        public string Note
        {
            get
            {
                return this.noteField;
            }
            set
            {
                this.noteField = value;
                OnPropertyChanged("Note");
            }
        }

        /// <summary>
        /// Price2, Ex2 and NotePrice2, like Price3, Ex3 and NotePrice3, mirror the PriceFiled, Ex
        /// and ExNote fields of the Unit model; nothing in this class copies values between them.
        /// </summary>
        public double Price2
        {
            get
            {
                return this.price2Field;
            }
            set
            {
                this.price2Field = value;
                OnPropertyChanged("Price2");
            }
        }

        public double Ex2
        {
            get
            {
                return this.ex2Field;
            }
            set
            {
                this.ex2Field = value;
                OnPropertyChanged("Ex2");
            }
        }

        public double Price3
        {
            get
            {
                return this.price3Field;
            }
            set
            {
                this.price3Field = value;
                OnPropertyChanged("Price3");
            }
        }

        public double Ex3
        {
            get
            {
                return this.ex3Field;
            }
            set
            {
                this.ex3Field = value;
                OnPropertyChanged("Ex3");
            }
        }

        public string NotePrice2
        {
            get
            {
                return this.notePrice2Field;
            }
            set
            {
                this.notePrice2Field = value;
                OnPropertyChanged("NotePrice2");
            }
        }

        public string NotePrice3
        {
            get
            {
                return this.notePrice3Field;
            }
            set
            {
                this.notePrice3Field = value;
                OnPropertyChanged("NotePrice3");
            }
        }

        /// <summary>
        /// Index is a plain stored number; the class does not assign or renumber it.
        /// </summary>
        public int Index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
                OnPropertyChanged("Index");
            }
        }

        /// <summary>
        /// The XML serializer writes this byte array as a base64 text element;
        /// ConverterBase64ImageSource turns the bytes back into an image, or a placeholder when
        /// they are null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] IMG
        {
            get
            {
                return this.iMGField;
            }
            set
            {
                this.iMGField = value;
                OnPropertyChanged("IMG");
            }
        }

        public bool IsPurchase
        {
            get
            {
                return this.isPurchaseField;
            }
            set
            {
                this.isPurchaseField = value;
                OnPropertyChanged("IsPurchase");
            }
        }

        public bool IsHighlight
        {
            get
            {
                return this.isHighlightField;
            }
            set
            {
                this.isHighlightField = value;
                OnPropertyChanged("IsHighlight");
            }
        }

        /// <summary>
        /// Unlike the other backing fields this one is public, so writing _IsEmpty directly
        /// bypasses the IsEmpty notification.
        /// </summary>
        public bool _IsEmpty;
        public bool IsEmpty
        {
            get
            {
                return this._IsEmpty;
            }
            set
            {
                this._IsEmpty = value;
                OnPropertyChanged("IsEmpty");
            }
        }

        public bool IsMobi
        {
            get
            {
                return this.isMobiField;
            }
            set
            {
                this.isMobiField = value;
                OnPropertyChanged("IsMobi");
            }
        }

        /// <summary>
        /// The property name is IsToggledSelectProduct while the field is _isToggle; the
        /// notification carries the property name, which is what bindings must use.
        /// </summary>
        private bool _isToggle;
        public bool IsToggledSelectProduct
        {
            get
            {
                return this._isToggle;
            }
            set
            {
                this._isToggle = value;
                OnPropertyChanged("IsToggledSelectProduct");
            }
        }
    }
}

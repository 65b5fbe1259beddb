/*
 * Groups the data for one order in a bindable object, an owner id, note, item list, address, a Pos
 * string and an optional image, matching the pieces savePurchaseOrder takes as separate arguments.
 */
using PelbeLia.Utils;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PelbeLia.Models
{
    public class OrderItem : ObservableObject
    {
        string _object_ID;
        string _note;
        /// <summary>
        /// lstItem is a List, not an ObservableCollection, so adding or removing items raises no
        /// notification; only replacing the whole list does.
        /// </summary>
        List<Item> _lstItem;
        string _address;
        /// <summary>
        /// The field is _post while the property and its notification are Pos.
        /// </summary>
        string _post;
        byte[] _img;

        public List<Item> lstItem
        {
            get
            {
                return this._lstItem;
            }

            set
            {
                this._lstItem = value;
                OnPropertyChanged("lstItem");
            }
        }

        public string Object_ID
        {
            get
            {
                return this._object_ID;
            }

            set
            {
                this._object_ID = value;
                OnPropertyChanged("Object_ID");
            }
        }

        public string Note
        {
            get
            {
                return this._note;
            }

            set
            {
                this._note = value;
                OnPropertyChanged("Note");
            }
        }

        public string Address
        {
            get
            {
                return this._address;
            }

            set
            {
                this._address = value;
                OnPropertyChanged("Address");
            }
        }

        public string Pos
        {
            get
            {
                return this._post;
            }

            set
            {
                this._post = value;
                OnPropertyChanged("Pos");
            }
        }

        /// <summary>
        /// Marked so the XML serializer writes the image bytes as a base64 text element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] img
        {
            get
            {
                return this._img;
            }

            set
            {
                this._img = value;
                OnPropertyChanged("img");
            }
        }
    }
}

/*
 * One unit option for an item: its name, price, an Ex number, a note for it, and a display string,
 * each raising PropertyChanged when set.
 */
using PelbeLia.Utils;

namespace PelbeLia.Models
{
    public class Unit : ObservableObject
    {
        private string unitField;

        private double priceField;

        private double exField;

        private string exNoteField;

        /// <summary>
        /// The property names are spelled UnitFiled and PriceFiled, and bindings must use that
        /// exact spelling because it is what the notifications send.
        /// </summary>
        public string UnitFiled
        {
            get { return unitField; }
            set
            {
                unitField = value;
                OnPropertyChanged("UnitFiled");
            }
        }

        public double PriceFiled
        {
            get { return priceField; }
            set
            {
                priceField = value;
                OnPropertyChanged("PriceFiled");
            }
        }

        public double Ex
        {
            get { return exField; }
            set
            {
                exField = value;
                OnPropertyChanged("Ex");
            }
        }

        public string ExNote
        {
            get { return exNoteField; }
            set
            {
                exNoteField = value;
                OnPropertyChanged("ExNote");
            }
        }

        string _unitDisplay;
        /// <summary>
        /// UnitDisplayField is stored on its own; it is not built from UnitFiled or PriceFiled, so
        /// it changes only when set directly.
        /// </summary>
        public string UnitDisplayField
        {
            get { return _unitDisplay; }
            set
            {
                _unitDisplay = value;
                OnPropertyChanged("UnitDisplayField");
            }
        }

    }
}

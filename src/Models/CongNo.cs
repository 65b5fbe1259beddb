/*
 * Holds one CongNo row as eight string properties, each raising PropertyChanged through
 * ObservableObject when set so bound views refresh; CongNoViewModel fills its list with these from
 * the repository's Chitietcongno results.
 */
using PelbeLia.Utils;

namespace PelbeLia.Models
{
    public class CongNo : ObservableObject
    {
        /// <summary>
        /// The backing fields are public, so code that writes them directly skips the change
        /// notification and bound views keep the old value.
        /// </summary>
        public string _Nghiepvu;
        public string _Sophieu;
        /// <summary>
        /// Dates and amounts are held as text, so any parsing, sorting or arithmetic falls to
        /// whoever produces or shows them.
        /// </summary>
        public string _Ngay;
        public string _Muahang;
        public string _Thanhtoan;
        public string _Trahang;
        public string _Cuoiky;
        public string _Ghichu;

        public string Nghiepvu
        {
            get { return _Nghiepvu; }
            set
            {
                _Nghiepvu = value;
                OnPropertyChanged("Nghiepvu");
            }
        }

        /// <summary>
        /// The property is spelled SoPhieu while its field is _Sophieu; bindings must use the
        /// property name, which is the one the notification sends.
        /// </summary>
        public string SoPhieu
        {
            get { return _Sophieu; }
            set
            {
                _Sophieu = value;
                OnPropertyChanged("SoPhieu");
            }
        }

        public string Ngay
        {
            get { return _Ngay; }
            set
            {
                _Ngay = value;
                OnPropertyChanged("Ngay");
            }
        }

        public string Muahang
        {
            get { return _Muahang; }
            set
            {
                _Muahang = value;
                OnPropertyChanged("Muahang");
            }
        }

        public string Thanhtoan
        {
            get { return _Thanhtoan; }
            set
            {
                _Thanhtoan = value;
                OnPropertyChanged("Thanhtoan");
            }
        }

        public string Trahang
        {
            get { return _Trahang; }
            set
            {
                _Trahang = value;
                OnPropertyChanged("Trahang");
            }
        }

        public string Cuoiky
        {
            get { return _Cuoiky; }
            set
            {
                _Cuoiky = value;
                OnPropertyChanged("Cuoiky");
            }
        }

        public string Ghichu
        {
            get { return _Ghichu; }
            set
            {
                _Ghichu = value;
                OnPropertyChanged("Ghichu");
            }
        }
    }
}

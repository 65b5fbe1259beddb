/*
 * Holds one PO record: its number, date, total, status text, a Duyet flag with a separate StDuyet
 * string, and a note; each setter raises PropertyChanged so bound rows refresh. ListPO returns a
 * sequence of these, and NumberID has the same name as the argument PODetail takes.
 */
using PelbeLia.Utils;
using System;


namespace PelbeLia.Models
{
    public class PO : ObservableObject
    {
        private string numberIDField;

        /// <summary>
        /// A PO whose date is never set keeps DateTime.MinValue, the default for the struct.
        /// </summary>
        private System.DateTime dtDateField;

        private double totalField;

        /// <summary>
        /// Stat is text here, while ListPO filters by an integer iStat; nothing in this class maps
        /// one to the other.
        /// </summary>
        private string statField;

        /// <summary>
        /// Duyet and StDuyet are stored apart; setting one does not update the other, so they agree
        /// only if both are set.
        /// </summary>
        private bool duyetField;

        private string stduyet;

        public string StDuyet
        {
            get { return stduyet; }
            set
            {
                stduyet = value;
                OnPropertyChanged("StDuyet");
            }
        }

        public string NumberID
        {
            get
            {
                return this.numberIDField;
            }
            set
            {
                this.numberIDField = value;
                OnPropertyChanged("NumberID");
            }
        }

        public System.DateTime dtDate
        {
            get
            {
                return this.dtDateField;
            }
            set
            {
                this.dtDateField = value;
                OnPropertyChanged("dtDate");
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

        public string Stat
        {
            get
            {
                return this.statField;
            }
            set
            {
                this.statField = value;
                OnPropertyChanged("Stat");
            }
        }

        public bool Duyet
        {
            get
            {
                return this.duyetField;
            }
            set
            {
                this.duyetField = value;
                OnPropertyChanged("Duyet");
            }
        }

        private string noteField;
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
    }
}

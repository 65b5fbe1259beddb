/*
 * Base class that raises PropertyChanged for the model and view model types; subclasses call
 * OnPropertyChanged from their setters.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelbeLia.Utils
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public virtual event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler first means a listener removed between the null check and the
            // call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null)
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }
    }
}

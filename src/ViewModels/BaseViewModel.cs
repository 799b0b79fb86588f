/*
 * Raises PropertyChanged with the given property name so that controls bound to a derived view
 * model refresh.
 */
using System.ComponentModel;

namespace ERP_app.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Base of the view models: it holds the IsBusy and Title properties the pages bind to and raises
 * PropertyChanged by name through OnPropertyChanged, which derived classes also call for their own
 * properties.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Belletor.App.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy;
        string title;

        public event PropertyChangedEventHandler PropertyChanged;

        public INavigation Navigation { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            // Raises PropertyChanged on every set, even when the value does not change.
            set
            {
                isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Loads notifications page by page into one ObservableCollection. BuscarClicked resets to page 0
 * with a new collection. BuscarPaginaClicked appends the next page while page is below totalPages.
 * Buscar fetches pageSize items and updates the list, totalPages and HasItems on the main thread.
 * The two commands share page and totalPages.
 */
using Belletor.App.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Belletor.App.ViewModels
{
    /// <summary>
    /// Notifications tab: the user's notifications, paged as the list scrolls.
    /// </summary>
    public class NotificacionesViewModel : BaseViewModel
    {
        /// <summary>
        /// Number of items requested per call. page starts at 0.
        /// </summary>
        int pageSize = 20;
        int page;
        int totalPages;

        ObservableCollection<Entities.Notificaciones> notificaciones;
        public ObservableCollection<Entities.Notificaciones> Notificaciones
        {
            get => notificaciones;
            set
            {
                notificaciones = value;
                OnPropertyChanged(nameof(Notificaciones));
            }
        }

        bool hasItems;
        public bool HasItems
        {
            get => hasItems;
            set
            {
                hasItems = value;
                OnPropertyChanged(nameof(HasItems));
            }
        }

        public Command BuscarCommand { get; set; }
        public Command BuscarPaginaCommand { get; set; }

        public NotificacionesViewModel(INavigation navigation)
        {
            Navigation = navigation;
            BuscarCommand = new Command(BuscarClicked);
            BuscarPaginaCommand = new Command(BuscarPaginaClicked);
            Notificaciones = new ObservableCollection<Entities.Notificaciones>();
        }

        private async void Buscar()
        {
            IsBusy = true;
            // IsBusy is cleared only inside the main-thread callback, after the list and
            // totalPages are updated.
            var response = await new NotificacionesModel().GetListAsync(page, pageSize);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    foreach (var item in response.Result)
                    {
                        Notificaciones.Add(item);
                    }
                    // totalPages stays 0 until the first successful response, so
                    // BuscarPaginaClicked does nothing before then.
                    totalPages = response.TotalPages;
                }
                HasItems = Notificaciones.Count > 0;
                IsBusy = false;
            });
        }

        /// <summary>
        /// Starts again from the first page, dropping the notifications shown before.
        /// </summary>
        private void BuscarClicked()
        {
            page = 0;
            // A new collection is assigned instead of clearing the old one, which raises the
            // Notificaciones change so the list rebinds.
            Notificaciones = new ObservableCollection<Entities.Notificaciones>();
            Buscar();
        }

        private void BuscarPaginaClicked()
        {
            // Trace: with totalPages 3 after page 0 is loaded, later calls request pages 1, 2 and
            // 3, then stop.
            if (page < totalPages)
            {
                page++;
                Buscar();
            }
        }
    }
}

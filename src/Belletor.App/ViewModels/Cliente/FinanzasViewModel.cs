/*
 * Keeps two independent requests, one for the account statement and one for a page of movements;
 * BuscarClicked starts both together, and their answers land on the main thread. Paging state
 * lives in the page and totalPages fields. A fresh search resets page to 0 and swaps in an empty
 * collection, and each later BuscarPaginaCommand appends the next page to the same collection
 * while page is below the last TotalPages the server reported.
 */
using Belletor.App.Entities;
using Belletor.App.Models.Cliente;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Cliente
{
    /// <summary>
    /// Finances tab: the account statement and the movements, paged as the list scrolls; a tapped
    /// movement shows its PDF in the page's modal panel.
    /// </summary>
    public class FinanzasViewModel : BaseViewModel
    {
        /// <summary>
        /// Fixed number of movements asked for in each request.
        /// </summary>
        int pageSize = 20;
        int page;
        /// <summary>
        /// Zero until the first successful answer, so paging requests made before then do nothing.
        /// </summary>
        int totalPages;

        EstadoCuenta estadoCuenta;
        public EstadoCuenta EstadoCuenta
        {
            get => estadoCuenta;
            set
            {
                estadoCuenta = value;
                OnPropertyChanged(nameof(EstadoCuenta));
            }
        }

        ObservableCollection<Movimiento> movimientos;
        public ObservableCollection<Movimiento> Movimientos
        {
            get => movimientos;
            set
            {
                movimientos = value;
                OnPropertyChanged(nameof(Movimientos));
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

        bool showModal;
        public bool ShowModal
        {
            get => showModal;
            set
            {
                showModal = value;
                OnPropertyChanged(nameof(ShowModal));
            }
        }

        WebViewSource urlPdf;
        public WebViewSource UrlPdf
        {
            get => urlPdf;
            set
            {
                urlPdf = value;
                OnPropertyChanged(nameof(UrlPdf));
            }
        }

        public Command BuscarCommand { get; set; }
        public Command BuscarPaginaCommand { get; set; }
        public Command<Movimiento> MovimientoClickedCommand { get; set; }
        public Command HideModalCommand { get; set; }

        public FinanzasViewModel(INavigation navigation)
        {
            Navigation = navigation;
            BuscarCommand = new Command(BuscarClicked);
            BuscarPaginaCommand = new Command(BuscarPaginaClicked);
            MovimientoClickedCommand = new Command<Movimiento>(MovimientoClicked);
            HideModalCommand = new Command(() => ShowModal = false);
            Movimientos = new ObservableCollection<Movimiento>();
        }

        private async void BuscarEstadoCuenta()
        {
            // No IsBusy here: the spinner follows the movements request started alongside this
            // one.
            var response = await new EstadoCuentaModel().GetAsync(int.Parse(Settings.IdUser));
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    EstadoCuenta = response.Result;
                }
            });
        }

        private async void Buscar()
        {
            IsBusy = true;
            var response = await new MovimientosModel().GetListAsync(page, pageSize);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    // Appends instead of replacing, so pages accumulate in the collection the list
                    // already shows.
                    foreach (var item in response.Result)
                    {
                        Movimientos.Add(item);
                    }
                    totalPages = response.TotalPages;
                }
                // Evaluated on error too, so a failed first page leaves HasItems false and the
                // empty-list text visible.
                HasItems = Movimientos.Count > 0;
                IsBusy = false;
            });
        }

        /// <summary>
        /// Starts again from the first page, dropping the movements shown before.
        /// </summary>
        private void BuscarClicked()
        {
            page = 0;
            // A new collection rather than Clear; the setter raises PropertyChanged, so the list
            // rebinds to it.
            Movimientos = new ObservableCollection<Movimiento>();
            BuscarEstadoCuenta();
            Buscar();
        }

        private void BuscarPaginaClicked()
        {
            // Example: with TotalPages 3 and page at 0, successive calls ask for pages 1, 2 and 3;
            // after that, page equals totalPages and further calls are ignored.
            if (page < totalPages)
            {
                page++;
                Buscar();
            }
        }

        /// <summary>
        /// The movement's PDF is shown through the Google Docs viewer, like the other documents.
        /// </summary>
        private void MovimientoClicked(Movimiento movimiento)
        {
            // EscapeDataString turns the whole PDF address, including its own query, into a single
            // url parameter of the viewer address.
            UrlPdf = new UrlWebViewSource
            {
                Url = "https://docs.google.com/gview?embedded=true&url=" + System.Uri.EscapeDataString(movimiento.UrlPdf)
            };
            // In this class only HideModalCommand sets it back to false.
            ShowModal = true;
        }
    }
}

/*
 * Drives a transfer request screen where the user sets the total amount directly, starting from
 * the product maximum. The constructor creates the bound request object and starts loading the
 * product. The user then requests a fee summary, may accept the payment order and fetch the
 * promissory note, and finally sends the request with a PIN. Each server call posts through a
 * model object and handles the result on the main thread. In every call except Buscar the busy
 * flag is cleared inside that callback; Buscar clears it right after queuing the callback.
 */
using Belletor.App.Entities;
using Belletor.App.Models;
using Belletor.App.Models.ProductoFinanciero;
using Plugin.DeviceInfo;
using System;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.ProductoFinanciero
{
    /// <summary>
    /// View model for the transfer request screen where the user chooses the total amount directly.
    /// </summary>
    public class TransferenciaViewModel:BaseViewModel
    {
        #region atributos
        /// <summary>
        /// Bound request whose Monto and Plazo the user edits directly. EnviarSolicitud adds the
        /// identity fields and PIN before posting.
        /// </summary>
        SolicitudTransferencia solicitudTransferencia;
        ProductoFinancieroCliente productoFinanciero;
        bool hasPlazos;
        bool aceptoOrdenPago;
        ResumenSolicitud resumenSolicitud;
        bool showResumen;
        /// <summary>
        /// Product and user ids from the constructor, copied into each fee, note and transfer
        /// request.
        /// </summary>
        long IdProductoFinanciero;
        long IdUser;
        #endregion

        #region Propiedades
        public SolicitudTransferencia SolicitudTransferencia
        {
            get => solicitudTransferencia;
            set
            {
                solicitudTransferencia = value;
                OnPropertyChanged(nameof(SolicitudTransferencia));
            }
        }

        public ProductoFinancieroCliente ProductoFinanciero
        {
            get => productoFinanciero;
            set
            {
                productoFinanciero = value;
                OnPropertyChanged(nameof(ProductoFinanciero));
            }
        }

        /// <summary>
        /// True only when the loaded product's maximum term exceeds one period, as set in Buscar.
        /// </summary>
        public bool HasPlazos
        {
            get => hasPlazos;
            set 
            { 
                hasPlazos = value;
                OnPropertyChanged(nameof(HasPlazos));
            }
        }
        
        public bool AceptoOrdenPago
        {
            get => aceptoOrdenPago;
            set
            {
                aceptoOrdenPago = value;
                OnPropertyChanged(nameof(AceptoOrdenPago));
            }
        }

        public ResumenSolicitud ResumenSolicitud
        {
            get => resumenSolicitud;
            set
            {
                resumenSolicitud = value;
                OnPropertyChanged(nameof(ResumenSolicitud));
            }
        }

        public bool ShowResumen
        {
            get => showResumen;
            set
            {
                showResumen = value;
                OnPropertyChanged(nameof(ShowResumen));
            }
        }

        string password;
        /// <summary>
        /// PIN typed by the user. EnviarSolicitud needs it non-empty and clears it before posting.
        /// </summary>
        public string Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        bool displayPopUpPin;
        /// <summary>
        /// Only ever set to false in this class, when a send starts.
        /// </summary>
        public bool DisplayPopUpPin
        {
            get => displayPopUpPin;
            set
            {
                displayPopUpPin = value;
                OnPropertyChanged(nameof(DisplayPopUpPin));
            }
        }

        bool displayPagare;
        /// <summary>
        /// Set to true when the promissory note URL is ready. Nothing here sets it back to false.
        /// </summary>
        public bool DisplayPagare
        {
            get => displayPagare;
            set
            {
                displayPagare = value;
                OnPropertyChanged(nameof(DisplayPagare));
            }
        }
        WebViewSource pdfPagare;
        public WebViewSource PdfPagare
        {
            get => pdfPagare;
            set
            {
                pdfPagare = value;
                OnPropertyChanged(nameof(PdfPagare));
            }
        }

        #endregion

        #region Comandos

        public Command ObtenerResumenCommand { get; set; }
        public Command CerrarResumenCommand { get; set; }
        public Command AceptarOrdenPagoCommand { get; set; }
        public Command EnviarSolicitudCommand { get; set; }
        public Command PagareCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// No handler ties Monto to Plazo here, so changing the term leaves the entered amount
        /// unchanged.
        /// </summary>
        public TransferenciaViewModel(INavigation navigation,long id, long idUser)
        {
            Navigation = navigation;
            ObtenerResumenCommand = new Command(BuscarResumen);
            CerrarResumenCommand = new Command(CerrarResumen);
            AceptarOrdenPagoCommand = new Command(AceptarOrdenPago);
            EnviarSolicitudCommand = new Command(EnviarSolicitud);
            PagareCommand = new Command(Pagare);
            SolicitudTransferencia = new SolicitudTransferencia();

            IdProductoFinanciero = id;
            IdUser = idUser;
            // Buscar is async void, so the constructor returns before the product data is applied.
            Buscar(id);
        }

        #endregion

        private async void Buscar(long id)
        {
            IsBusy = true;
            var model = new TransferenciaModel();
            // On an error the product stays null and the request keeps its default term and
            // amount.
            var response = await model.GetAsync(id);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
                }
                else
                {
                    ProductoFinanciero = response.Result;
                    // The cast drops any fraction of PlazoMaximo. For example, 12.5 would give a
                    // term of 12.
                    SolicitudTransferencia.Plazo = (int)ProductoFinanciero.PlazoMaximo;
                    // The amount starts at the product maximum and the term at the maximum term.
                    SolicitudTransferencia.Monto = ProductoFinanciero.MontoMaximo;
                    HasPlazos = ProductoFinanciero.PlazoMaximo > 1;
                }
            });
            // This runs before the queued UI callback, so the busy flag can clear before the
            // product data appears.
            IsBusy = false;
        }

        /// <summary>
        /// Requests the fee summary for the current amount and term and shows it. A successful
        /// result replaces ResumenSolicitud, which Pagare needs.
        /// </summary>
        private async void BuscarResumen()
        {
            IsBusy = true;
            var model = new ComisionModel();
            // Zero or negative amounts are rejected before the server is contacted.
            if (SolicitudTransferencia.Monto <= 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "El monto debe ser mayor a 0", "Ok");
                // Cleared here because this early return queues no callback to clear it.
                IsBusy = false;
                return;
            }

            // Fee requests use modality 1 with the current amount and term; the request sent later
            // uses the same values, so the summary agrees with it.
            var item = new SolicitudComision
            {
                IdHolder = long.Parse(Settings.IdHolder),
                IdUser = this.IdUser,
                IdModalidadAsignacion = ModalidadAsignacion.Transferencia,
                Monto = SolicitudTransferencia.Monto,
                IdProductoFinanciero = this.IdProductoFinanciero,
                Plazo = SolicitudTransferencia.Plazo
            };

            var response = await model.PostAsync(item);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    ResumenSolicitud = response.Result;

                    // A fresh summary resets acceptance, so an earlier acceptance never carries
                    // over to new figures.
                    AceptoOrdenPago = false;
                    ShowResumen = true;
                }
                IsBusy = false;
            });
        }
        /// <summary>
        /// Posts the bound request with the PIN. The only check made before sending is that a PIN
        /// was entered.
        /// </summary>
        private async void EnviarSolicitud()
        {
            IsBusy = true;

            if (string.IsNullOrEmpty(Password))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debe ingresar su pin.", "Ok");
                IsBusy = false;
                return;
            }

            var model = new TransferenciaModel();

            // Identity fields and the PIN are written onto the bound request object just before
            // posting, so they do not need to be set anywhere else.
            SolicitudTransferencia.IdModalidadAsignacion = ModalidadAsignacion.Transferencia;
            SolicitudTransferencia.IdUser = this.IdUser;
            SolicitudTransferencia.IdHolder = long.Parse(Settings.IdHolder);
            SolicitudTransferencia.IdProductoFinanciero = this.IdProductoFinanciero;
            SolicitudTransferencia.Pin = Password;

            // The PIN is cleared before the post, so every attempt needs the PIN entered again.
            DisplayPopUpPin = false;
            Password = string.Empty;

            // The whole bound object is posted, including the Pin field set above.
            var response = await model.PostAsync(SolicitudTransferencia);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Correcto", "La solicitud se encuentra en proceso." + Environment.NewLine + "Puedes revisarla en la sección \"Movimientos\".", "Ok");
                    // Awaited, so IsBusy is cleared only after the page has been popped.
                    await this.Navigation.PopAsync(true);
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// This needs a summary from BuscarResumen, because it reads its due date; with no summary
        /// the call throws.
        /// </summary>
        private async void Pagare()
        {
            IsBusy = true;
            var model = new PagareModel();
            // IdHolder is parsed from its settings text on each call. A non-numeric value throws
            // before the request is sent.
            var item = new SolicitudComision
            {
                IdHolder = long.Parse(Settings.IdHolder),
                IdUser = IdUser,
                IdModalidadAsignacion = ModalidadAsignacion.Transferencia,
                Monto = SolicitudTransferencia.Monto,
                IdProductoFinanciero = this.IdProductoFinanciero,
                Plazo = SolicitudTransferencia.Plazo,
                FechaVencimiento = ResumenSolicitud.FechaVencimiento
            };

            var response = await model.PostAsync(item);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    // The returned document URL is escaped and passed as the url parameter of the
                    // Google Docs viewer, so the web view can show it embedded.
                    PdfPagare = new UrlWebViewSource
                    {
                        Url = "https://docs.google.com/gview?embedded=true&url=" + Uri.EscapeDataString(response.Result)
                    };
                    DisplayPagare = true;
                }
                IsBusy = false;
            });
        }
        /// <summary>
        /// Marks the payment order as accepted. A new summary or closing the summary resets it.
        /// </summary>
        private void AceptarOrdenPago()
        {
            AceptoOrdenPago = true;
        }

        /// <summary>
        /// Closing the summary also withdraws the acceptance of the payment order.
        /// </summary>
        private void CerrarResumen(object obj)
        {
            ShowResumen = false;
            AceptoOrdenPago = false;
        }
    }

}

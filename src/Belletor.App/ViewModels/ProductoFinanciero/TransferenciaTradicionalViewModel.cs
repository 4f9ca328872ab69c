/*
 * Drives a transfer request screen where the user enters a per-period payment and the total amount
 * follows from it. The constructor creates the bound request object and hooks a recalculation of
 * Monto to term changes. It then starts the product load, which seeds the term, the amount and the
 * term-choice flag. Each server call sets IsBusy, posts through a model object, then shows the
 * error or applies the result on the main thread, where IsBusy is cleared. Pagare reads the due
 * date from the fee summary, so BuscarResumen must succeed before it runs. Sending the request is
 * blocked only by an empty PIN.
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
    /// View model for the transfer screen where the user enters a periodic payment; the total
    /// amount is derived from that payment and the term.
    /// </summary>
    public class TransferenciaTradicionalViewModel:BaseViewModel
    {
        #region atributos
        /// <summary>
        /// The request object bound to the screen. It is created once in the constructor, and its
        /// identity fields and PIN are filled in when it is sent.
        /// </summary>
        SolicitudTransferencia solicitudTransferencia;
        ProductoFinancieroCliente productoFinanciero;
        bool hasPlazos;
        bool aceptoOrdenPago;
        ResumenSolicitud resumenSolicitud;
        bool showResumen;
        /// <summary>
        /// Product and user ids taken from the constructor and copied into every fee, promissory
        /// note and transfer request.
        /// </summary>
        long IdProductoFinanciero;
        long IdUser;
        /// <summary>
        /// Per-period payment. It starts at zero, so until the user enters one, a term change
        /// computes a Monto of zero.
        /// </summary>
        Decimal montoPeriodico;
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
        public Decimal MontoPeriodico
        {
            get => montoPeriodico;
            set
            {
                montoPeriodico = value;
                OnPropertyChanged(nameof(MontoPeriodico));
                // SolicitudTransferencia must be non-null here, which holds after the constructor.
                // Example: 500 per period over a term of 6 gives a Monto of 3000. A later change
                // to Plazo recalculates Monto too (see the constructor).
                SolicitudTransferencia.Monto = value * SolicitudTransferencia.Plazo;
            }
        }
        
        /// <summary>
        /// Holds the PIN typed by the user. EnviarSolicitud refuses to send while it is null or
        /// empty, and clears it before posting.
        /// </summary>
        string password;
        public string Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        /// <summary>
        /// This class only ever sets it to false, at the start of a send.
        /// </summary>
        bool displayPopUpPin;
        public bool DisplayPopUpPin
        {
            get => displayPopUpPin;
            set
            {
                displayPopUpPin = value;
                OnPropertyChanged(nameof(DisplayPopUpPin));
            }
        }

        /// <summary>
        /// This is a plain auto property with no change notification, so bindings do not refresh
        /// when Buscar sets it.
        /// </summary>
        public decimal CapacidadDeudaMaxima { get; set; }

        /// <summary>
        /// Set to true once the promissory note URL is ready. Nothing in this class sets it back to
        /// false.
        /// </summary>
        bool displayPagare;
        public bool DisplayPagare
        {
            get => displayPagare;
            set
            {
                displayPagare = value;
                OnPropertyChanged(nameof(DisplayPagare));
            }
        }
        /// <summary>
        /// Web view source for the promissory note, built in Pagare from the URL the server
        /// returns.
        /// </summary>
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

        public Command ContinuarCommand { get; set; }
        public Command ObtenerResumenCommand { get; set; }
        public Command CerrarResumenCommand { get; set; }
        public Command AceptarOrdenPagoCommand { get; set; }
        public Command EnviarSolicitudCommand { get; set; }
        public Command PagareCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// id is used for the product lookup and sent as IdProductoFinanciero in every later
        /// request. idUser is sent as the requesting user.
        /// </summary>
        public TransferenciaTradicionalViewModel(INavigation navigation,long id, long idUser)
        {
            Navigation = navigation;
            ContinuarCommand = new Command(ContinuarClicked);
            ObtenerResumenCommand = new Command(BuscarResumen);
            CerrarResumenCommand = new Command(CerrarResumen);
            AceptarOrdenPagoCommand = new Command(AceptarOrdenPago);
            EnviarSolicitudCommand = new Command(EnviarSolicitud);
            // The request object is created here before Buscar runs, because the Buscar callback
            // and the MontoPeriodico setter write into it.
            SolicitudTransferencia = new SolicitudTransferencia();
            // Keeps Monto equal to MontoPeriodico times Plazo whenever the term changes. Example:
            // at 250 per period, moving the term from 6 to 12 changes Monto from 1500 to 3000. The
            // handler is attached only to the instance created above, so an object later assigned
            // through the setter would not recalculate.
            SolicitudTransferencia.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(SolicitudTransferencia.Plazo)) SolicitudTransferencia.Monto = MontoPeriodico * SolicitudTransferencia.Plazo; };
            PagareCommand = new Command(Pagare);

            IdProductoFinanciero = id;
            IdUser = idUser;
            // Buscar is async void, so the constructor returns before the product arrives, and
            // bindings see the default request until the callback fills it.
            Buscar(id);
        }

        #endregion

        /// <summary>
        /// Asks the server for the promissory note covering the current amount, term and summary
        /// due date, then shows it in a web view. ResumenSolicitud is null until BuscarResumen has
        /// succeeded once, and reading its due date needs it.
        /// </summary>
        private async void Pagare()
        {
            IsBusy = true;
            var model = new PagareModel();
            // IdHolder is stored in settings as text and parsed on every call. A non-numeric value
            // makes long.Parse throw before anything is sent.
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
                    // The returned document URL is escaped and passed as the url query parameter
                    // of the Google Docs viewer, so the web view shows the document embedded.
                    PdfPagare = new UrlWebViewSource
                    {
                        Url = "https://docs.google.com/gview?embedded=true&url=" + Uri.EscapeDataString(response.Result)
                    };
                    DisplayPagare = true;
                }
                IsBusy = false;
            });
        }

        private async void Buscar(long id)
        {
            IsBusy = true;
            var model = new TransferenciaModel();
            // The result is handled below on the main thread, because it updates bound properties
            // and shows alerts.
            var response = await model.GetAsync(id);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
                }
                else
                {
                    CapacidadDeudaMaxima = response.Result.CapacidadDeuda;
                    ProductoFinanciero = response.Result;
                    // The term starts at the product maximum, and the amount starts at the
                    // minimum. The cast truncates any fractional PlazoMaximo.
                    SolicitudTransferencia.Plazo = (int)ProductoFinanciero.PlazoMaximo;
                    // Setting Plazo first matters. If the term change notifies, the handler
                    // rewrites Monto as MontoPeriodico times the term, which is zero at load, and
                    // this line then replaces it. Example: PlazoMaximo 12 gives Monto 0, then
                    // MontoMinimo.
                    SolicitudTransferencia.Monto = ProductoFinanciero.MontoMinimo;
                    // A term choice is only offered when the product allows more than one period.
                    HasPlazos = ProductoFinanciero.PlazoMaximo > 1;
                }
                // Cleared once the product data is applied.
                IsBusy = false;
            });
        }

        /// <summary>
        /// Requests the fee summary for the current amount and term and shows it. A successful
        /// result replaces ResumenSolicitud, which Pagare reads later.
        /// </summary>
        private async void BuscarResumen()
        {
            IsBusy = true;
            var model = new ComisionModel();
            // An amount of zero or less is rejected here, before the fee request.
            if (SolicitudTransferencia.Monto <= 0)
            {
                // IsBusy is cleared here because this early return queues no callback to clear it.
                await Application.Current.MainPage.DisplayAlert("Error", "El monto debe ser mayor a 0", "Ok");
                IsBusy = false;
                return;
            }

            // Carries the same Monto, Plazo and ids that EnviarSolicitud posts later, so the
            // summary describes that request.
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

                    // A new summary clears any earlier acceptance, so the payment order has to be
                    // accepted against the current figures.
                    AceptoOrdenPago = false;
                    ShowResumen = true;
                }
                IsBusy = false;
            });
        }
        private async void ContinuarClicked(object obj)
        {
        }
        /// <summary>
        /// Sends the bound request with the PIN and, on success, confirms and leaves the page. The
        /// only check made here is that a PIN was entered.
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

            // A new model instance is created for each send, as in the other calls of this class.
            var model = new TransferenciaModel();
            
            // These fields are written onto the same object the screen is bound to, so they stay
            // set if the request is sent again.
            SolicitudTransferencia.IdModalidadAsignacion = ModalidadAsignacion.Transferencia;
            SolicitudTransferencia.IdUser = this.IdUser;
            SolicitudTransferencia.IdHolder = long.Parse(Settings.IdHolder);
            SolicitudTransferencia.IdProductoFinanciero = this.IdProductoFinanciero;
            SolicitudTransferencia.Pin = Password;

            // The popup is closed and the PIN cleared before the request, so a failure needs the
            // PIN entered again.
            DisplayPopUpPin = false;
            Password = string.Empty;
            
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
                    // Reached only after the user dismisses the success alert.
                    this.Navigation.PopAsync(true);
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Marks the payment order as accepted. BuscarResumen and CerrarResumen both reset it to
        /// false.
        /// </summary>
        private void AceptarOrdenPago()
        {
            AceptoOrdenPago = true;
        }

        /// <summary>
        /// Hides the summary and withdraws the acceptance. ResumenSolicitud itself is kept, so
        /// Pagare still uses the last due date.
        /// </summary>
        private void CerrarResumen(object obj)
        {
            ShowResumen = false;
            AceptoOrdenPago = false;
        }
    }

}

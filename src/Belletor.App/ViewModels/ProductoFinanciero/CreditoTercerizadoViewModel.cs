/*
 * Drives the screen where a client sets up an outsourced credit: it loads the client's credit
 * offer, lets the user pick a per-period amount and a term, fetches a fee summary, shows a
 * promissory-note PDF and finally submits the request. The constructor kicks off the offer load,
 * after which the bound commands drive the rest in order: fetch a summary, accept the payment
 * order, optionally view the note, then send. Every server call follows the same shape: set
 * IsBusy, await the model call, then show an error alert or apply the result on the main thread.
 * SolicitudTransferencia carries the chosen total and term through every step, and MontoPeriodico
 * keeps its total equal to the per-period amount times the term.
 */
using System;
using Belletor.App.Entities;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Models.ProductoFinanciero;
using Belletor.App.Resources;
using Belletor.App.Views.ProductoFinanciero;
using Belletor.App.Helpers;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.ProductoFinanciero
{
    public class CreditoTercerizadoViewModel : BaseViewModel
    {
        public SolicitudTransferencia SolicitudTransferencia
        {
            get => _solicitudTransferencia;
            set
            {
                _solicitudTransferencia =  value;
                OnPropertyChanged(nameof(SolicitudTransferencia));
            }
        }

        public ProductoFinancieroCliente ProductoFinanciero
        {
            get => _productoFinanciero;
            set
            {
                _productoFinanciero = value;
                OnPropertyChanged(nameof(ProductoFinanciero));
            }
        }

        public bool HasPlazos
        {
            get => _hasPlazos;
            set
            {
                _hasPlazos = value;
                OnPropertyChanged(nameof(HasPlazos));
            }
        }

        public bool AceptoOrdenPago
        {
            get => _aceptoOrdenPago;
            set
            {
                _aceptoOrdenPago = value;
                OnPropertyChanged(nameof(AceptoOrdenPago));
            }
        }

        public ResumenSolicitud ResumenSolicitud
        {
            get => _resumenSolicitud;
            set
            {
                _resumenSolicitud = value;
                OnPropertyChanged(nameof(ResumenSolicitud));
            }
        }

        public bool ShowResumen
        {
            get => _showResumen;
            set
            {
                _showResumen = value;
                OnPropertyChanged(nameof(ShowResumen));
            }
        }

        public decimal MontoPeriodico
        {
            get => _montoPeriodico;
            set
            {
                _montoPeriodico = value;
                OnPropertyChanged(nameof(MontoPeriodico));
                // Keeps the total in step with the per-period amount: 500 per period over a term
                // of 6 sets Monto to 3000. SolicitudTransferencia must already exist here, so set
                // the term before this amount.
                SolicitudTransferencia.Monto = value * SolicitudTransferencia.Plazo;
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public bool DisplayPopUpPin
        {
            get => _displayPopUpPin;
            set
            {
                _displayPopUpPin = value;
                OnPropertyChanged(nameof(DisplayPopUpPin));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so bindings only see the value present
        /// when they first read it.
        /// </summary>
        public decimal CapacidadDeudaMaxima { get; set; }

        public bool DisplayPagare
        {
            get => _displayPagare;
            set
            {
                _displayPagare = value;
                OnPropertyChanged(nameof(DisplayPagare));
            }
        }

        public WebViewSource PdfPagare
        {
            get => _pdfPagare;
            set
            {
                _pdfPagare = value;
                OnPropertyChanged(nameof(PdfPagare));
            }
        }

        /// <summary>
        /// Set only in the constructor and never raised as a change.
        /// </summary>
        public bool ReadOnly { get; set; }

        public decimal SueldoDiario
        {
            get => _sueldoDiario;
            set
            {
                _sueldoDiario = value;
                OnPropertyChanged(nameof(SueldoDiario));
            }
        }

        public bool Editable
        {
            get => _editable;
            set
            {
                _editable = value;
                OnPropertyChanged(nameof(Editable));
            }
        }

        public Command ContinuarCommand { get; set; }
        public Command ObtenerResumenCommand { get; set; }
        public Command CerrarResumenCommand { get; set; }
        public Command AceptarOrdenPagoCommand { get; set; }
        public Command EnviarSolicitudCommand { get; set; }
        public Command PagareCommand { get; set; }
        public Command AtrasCommand { get; set; }

        private SolicitudTransferencia _solicitudTransferencia;
        private ProductoFinancieroCliente _productoFinanciero;
        private bool _hasPlazos;
        private bool _aceptoOrdenPago;
        private ResumenSolicitud _resumenSolicitud;
        private bool _showResumen;
        private long IdProductoFinanciero;
        private long IdUser;
        private decimal _montoPeriodico;
        private decimal _capacidadDeudaMaxima;
        private string _password;
        private bool _displayPopUpPin;
        private bool _displayPagare;
        private WebViewSource _pdfPagare;
        private ClienteConfiguracion configuracion;
        private bool _readOnly;
        private CreditoClienteConfiguracion CreditoConfiguracion = null;
        private decimal _sueldoDiario;
        private bool _editable;

        /// <summary>
        /// SolicitudTransferencia is created before Buscar runs, because Buscar assigns
        /// MontoPeriodico, whose setter writes into it. When editable is true a credit
        /// configuration has to be passed too, since Buscar and EnviarSolicitud read it in that
        /// mode.
        /// </summary>
        public CreditoTercerizadoViewModel(INavigation navigation, ClienteConfiguracion configuracion, bool editable,CreditoClienteConfiguracion creditoConfiguracion = null)
        {
            Navigation = navigation;
            ContinuarCommand = new Xamarin.Forms.Command(ContinuarClicked);
            ObtenerResumenCommand = new Xamarin.Forms.Command(BuscarResumen);
            CerrarResumenCommand = new Xamarin.Forms.Command(CerrarResumen);
            AceptarOrdenPagoCommand = new Xamarin.Forms.Command(AceptarOrdenPago);
            EnviarSolicitudCommand = new Xamarin.Forms.Command(EnviarSolicitud);
            AtrasCommand = new Xamarin.Forms.Command(AtrasClicked);
            SolicitudTransferencia = new SolicitudTransferencia();
            PagareCommand = new Xamarin.Forms.Command(Pagare);

            IdUser = configuracion.IdUser;
            this.configuracion = configuracion;
            Editable = editable;
            // Read-only means an existing credit is shown but can't be changed; editable mode
            // instead reloads that credit so it can be resubmitted.
            ReadOnly = creditoConfiguracion != null && !Editable;
            CreditoConfiguracion = creditoConfiguracion;

            // Buscar is async void, so the constructor returns before the offer has arrived; bound
            // values fill in once the request completes.
            Buscar();
        }

        private void AtrasClicked(object obj)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Reads ResumenSolicitud.FechaVencimiento, so a summary must already have been fetched
        /// with ObtenerResumenCommand or ContinuarCommand. Posts the same amount, term and product
        /// as the summary request, plus that due date, and expects back the address of the
        /// generated document.
        /// </summary>
        private async void Pagare()
        {
            IsBusy = true;
            var model = new PagareModel();
            var pagare = new SolicitudComision
            {
                IdHolder = long.Parse(Settings.IdHolder),
                IdUser = IdUser,
                IdModalidadAsignacion = ModalidadAsignacion.Transferencia,
                Monto = SolicitudTransferencia.Monto,
                IdProductoFinanciero = IdProductoFinanciero,
                Plazo = SolicitudTransferencia.Plazo,
                FechaVencimiento = ResumenSolicitud.FechaVencimiento
            };
            var result = await model.PostAsync(pagare);
            // The result is applied inside the main-thread callback so that alerts and bound
            // properties are touched from the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription,
                        "Ok");
                }
                else
                {
                    // The returned document address is escaped and passed as a query parameter to
                    // an embedded online viewer, since the WebView is given a URL rather than the
                    // PDF itself.
                    PdfPagare = new UrlWebViewSource
                    {
                        Url = $"https://docs.google.com/gview?embedded=true&url={Uri.EscapeDataString(result.Result)}"
                    };
                    DisplayPagare = true;
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Loads the client's offer and seeds the form from it. The order of steps matters: the
        /// term is set before MontoPeriodico, so the setter's total replaces the minimum amount
        /// written just before it.
        /// </summary>
        private async void Buscar()
        {
            IsBusy = true;
            var model = new SolicitudCreditoTercerizadoModel();
            var result = await model.GetAsync(IdUser);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription,
                        "OK");
                }
                else
                {
                    CapacidadDeudaMaxima = result.Result.CapacidadDeuda;
                    ProductoFinanciero = result.Result;
                    // The available amount is the per-period debt capacity times the longest term,
                    // for example 300 × 12 = 3600.
                    ProductoFinanciero.MontoDisponible = ProductoFinanciero.CapacidadDeuda * ProductoFinanciero.PlazoMaximo;
                    SolicitudTransferencia.Plazo = (int)ProductoFinanciero.PlazoMaximo;
                    // Temporary value; the MontoPeriodico assignment below replaces it. With a
                    // minimum of 200 and a term of 12 the total ends up at 2400.
                    SolicitudTransferencia.Monto = ProductoFinanciero.MontoMinimo;
                    // A one-period offer gives the user no term to choose.
                    HasPlazos = ProductoFinanciero.PlazoMaximo > 1;
                    IdProductoFinanciero = result.Result.IdProductoFinanciero;
                    MontoPeriodico = ProductoFinanciero.MontoMinimo;
                    // In read-only and editable mode the offer defaults are replaced by the stored
                    // credit. A new SolicitudTransferencia is built so that its term is in place
                    // before MontoPeriodico recomputes the total.
                    if (ReadOnly || Editable)
                    {
                        SolicitudTransferencia = new SolicitudTransferencia
                        {
                            Plazo = CreditoConfiguracion.Plazos
                        };
                        // The stored total is split back into a rounded per-period amount: 1000
                        // over 3 periods gives 333, so the rebuilt total is 999, not 1000. A
                        // stored term of zero would make this division throw.
                        MontoPeriodico = Math.Round(CreditoConfiguracion.Monto / CreditoConfiguracion.Plazos);
                        SolicitudTransferencia.Monto = MontoPeriodico * SolicitudTransferencia.Plazo;
                        // Raised by hand because the rebuilt object's total changed after it was
                        // assigned through the property.
                        OnPropertyChanged(nameof(SolicitudTransferencia));
                    }
                    if (Editable)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("¡Importante!", "Es necesario que vuelvas a ingresar los datos del crédito.", "Ok");
                    }
                }
            });
            // Runs right after the callback is queued, not after it finishes, so the busy flag can
            // clear while the alerts are still pending.
            IsBusy = false;
        }

        /// <summary>
        /// Asks for the fee summary of the current total and term. A fresh summary clears any
        /// earlier acceptance of the payment order, so the user has to accept again.
        /// </summary>
        private async void BuscarResumen()
        {
            IsBusy = true;

            var model = new ComisionModel();

            // A total of zero or less is refused before any request is sent; limits against the
            // offer are not checked in this method.
            if (SolicitudTransferencia.Monto <= 0)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "El monto debe ser mayor a 0",
                    "Ok");
                // The busy flag has to be reset on this early return because the main-thread
                // callback that normally clears it never runs.
                IsBusy = false;
                return;
            }

            var item = new SolicitudComision
            {
                IdHolder = long.Parse(Settings.IdHolder),
                IdUser = IdUser,
                IdModalidadAsignacion = ModalidadAsignacion.Transferencia,
                Monto = SolicitudTransferencia.Monto,
                IdProductoFinanciero = IdProductoFinanciero,
                Plazo = SolicitudTransferencia.Plazo
            };
            var result = await model.PostAsync(item);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription,
                        "Ok");
                }
                else
                {
                    ResumenSolicitud = result.Result;
                    AceptoOrdenPago = false;
                    ShowResumen = true;
                }

                IsBusy = false;
            });
        }

        /// <summary>
        /// Sends the same summary request as BuscarResumen and applies the result the same way;
        /// it's bound to a different command.
        /// </summary>
        private async void ContinuarClicked(object obj)
        {
            IsBusy = true;
            var model = new ComisionModel();

            if (SolicitudTransferencia.Monto <= 0)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "El monto debe ser mayor a 0",
                    "Ok");
                IsBusy = false;
                return;
            }

            var item = new SolicitudComision
            {
                IdHolder = long.Parse(Settings.IdHolder),
                IdUser = IdUser,
                IdModalidadAsignacion = ModalidadAsignacion.Transferencia,
                Monto = SolicitudTransferencia.Monto,
                IdProductoFinanciero = IdProductoFinanciero,
                Plazo = SolicitudTransferencia.Plazo
            };
            var result = await model.PostAsync(item);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription,
                        "Ok");
                }
                else
                {
                    ResumenSolicitud = result.Result;
                    AceptoOrdenPago = false;
                    ShowResumen = true;
                }

                IsBusy = false;
            });
        }

        /// <summary>
        /// Editable mode updates an existing credit on the server with its IdCredito and returns to
        /// the previous page when that works. Otherwise nothing is sent here: the request is stored
        /// on the shared client configuration and the enrolment flow is left to choose the next
        /// screen.
        /// </summary>
        private async void EnviarSolicitud()
        {
            if (Editable)
            {
                IsBusy = true;

                var request = new SolicitudCreditoTercerizado
                {
                    IdHolder = int.Parse(Settings.IdHolder),
                    IdUser = configuracion.IdUser,
                    IdProductoFinanciero = IdProductoFinanciero,
                    Monto = SolicitudTransferencia.Monto,
                    Plazo = SolicitudTransferencia.Plazo,
                    IdCredito = CreditoConfiguracion.IdCredito
                };
                var model = new CreditoTercerizadoModel();
                var result = await model.PutAsync(request);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription,
                            "Ok");
                    }
                    else
                    {
                        // The page is left only when the update works; on an error the user stays
                        // on the form to try again.
                        Navigation.PopAsync();
                    }
                    IsBusy = false;
                });
            }
            else
            {
                configuracion.SolicitudCreditoTercerizado = new SolicitudCreditoTercerizado
                {
                    IdHolder = int.Parse(Settings.IdHolder),
                    IdUser = configuracion.IdUser,
                    IdProductoFinanciero = IdProductoFinanciero,
                    Monto = SolicitudTransferencia.Monto,
                    Plazo = SolicitudTransferencia.Plazo
                };
                var flujo = new FlujoEnrolamiento();
                // Passing this page's type lets the flow work out which screen comes next.
                flujo.SiguientePantalla(Navigation, configuracion, typeof(CreditoTercerizadoPage));
            }
        }

        private void AceptarOrdenPago()
        {
            // Only sets the flag; what it unlocks is decided by the bindings.
            AceptoOrdenPago = true;
        }

        private void CerrarResumen(object obj)
        {
            ShowResumen = false;
            // Closing the summary also withdraws acceptance, so reopening it needs a new
            // acceptance.
            AceptoOrdenPago = false;
        }

        /// <summary>
        /// Rounds to the nearest whole number, then steps down one unit at a time until it reaches
        /// a multiple of ten: 47.6 becomes 48 and then 40. C#'s % keeps the sign, so -3 steps down
        /// to -10. Math.Round uses banker's rounding here, so 45.5 becomes 46 before stepping down
        /// to 40.
        /// </summary>
        private decimal RoundDownToTen(decimal number)
        {
            number = Math.Round(number);
            if (number % 10 == 0)
            {
                return number;
            }
            else
            {
                return RoundDownToTen(number - 1);
            }
        }
    }
}

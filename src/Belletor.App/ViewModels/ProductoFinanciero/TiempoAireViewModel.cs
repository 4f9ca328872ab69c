/*
 * Backs an airtime top-up screen. Construction loads a company catalog and the holder's own phone
 * number. The user then picks an amount flag, a company and a phone. BuscarResumen turns the flags
 * into Monto, validates the inputs and posts a commission request whose result fills
 * ResumenSolicitud for a summary view. Pagare reuses that summary's due date to fetch a document
 * URL for a web view. SolicitarTiempoAire revalidates, adds the PIN, posts the top-up and leaves
 * the page on success. Every operation raises IsBusy at its start and clears it on the main thread
 * once its response is handled.
 */
using Belletor.App.Entities;
using Belletor.App.Models;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Models.ProductoFinanciero;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.ProductoFinanciero
{
    public class TiempoAireViewModel : BaseViewModel
    {
        #region Atributos
        List<CatalogoCompany> compañias;
        string telefono;
        string miTelefono;
        bool miTelefonoSelected;
        long IdUser;
        long IdProductoFinanciero;
        /// <summary>
        /// Three independent amount flags. Nothing here clears the others when one is set, so more
        /// than one can be true at once.
        /// </summary>
        bool monto50;
        bool monto100;
        bool monto200;
        /// <summary>
        /// Within this class, Monto is assigned only in BuscarResumen, from the flags. It stays 0
        /// until that method has run.
        /// </summary>
        Decimal monto;
        CatalogoCompany selectedCompany;
        ResumenSolicitud resumenSolicitud;
        bool showResumen;
        bool aceptoOrdenPago;

        #endregion

        #region propiedades
        public List<CatalogoCompany> Companias
        {
            get => compañias;
            set
            {
                compañias = value;
                OnPropertyChanged(nameof(Companias));
            }
        }

        public string Telefono
        {
            get => telefono;
            set
            {
                telefono = value;
                OnPropertyChanged(nameof(Telefono));
            }
        }

        public string MiTelefono
        {
            get => miTelefono;
            set
            {
                // The value must contain only digits once "+52" is removed, or long.Parse throws.
                // Example: "+525512345678" becomes 5512345678, formatted as "+52 551 234 5678".
                // Leading zeros are lost in the numeric round trip.
                var numero = long.Parse(value.Replace("+52", ""));
                miTelefono = "+52 " + numero.ToString("### ### ####");
                OnPropertyChanged(nameof(MiTelefono));

            }
        }

        public bool MiTelefonoSelected
        {
            get => miTelefonoSelected;
            set
            {
                miTelefonoSelected = value;
                OnPropertyChanged(nameof(MiTelefonoSelected));
                // Selecting copies the formatted own number into Telefono, and deselecting empties
                // it. MiTelefono must therefore be set before this flag, as BuscarDatosPersonales
                // does.
                Telefono = value ? MiTelefono : string.Empty;
            }
        }

        public bool Monto50
        {
            get => monto50;
            set
            {
                monto50 = value;
                OnPropertyChanged(nameof(Monto50));
            }
        }
        public bool Monto100
        {
            get => monto100;
            set
            {
                monto100 = value;
                OnPropertyChanged(nameof(Monto100));
            }
        }
        public bool Monto200
        {
            get => monto200;
            set
            {
                monto200 = value;
                OnPropertyChanged(nameof(Monto200));
            }
        }

        public Decimal Monto
        {
            get => monto;
            set 
            { 
                monto = value;
                OnPropertyChanged(nameof(Monto));
            }
        }

        public CatalogoCompany SelectedCompany
        {
            get => selectedCompany;
            set 
            { 
                selectedCompany = value;
                OnPropertyChanged(nameof(SelectedCompany));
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

        public bool AceptoOrdenPago
        {
            get => aceptoOrdenPago;
            set
            {
                aceptoOrdenPago = value;
                OnPropertyChanged(nameof(AceptoOrdenPago));
            }
        }

        /// <summary>
        /// Holds the PIN typed in the popup. SolicitarTiempoAire empties it as soon as the request
        /// object has captured it.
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
        /// Shows the PIN popup. SolicitarTiempoAire closes it before posting, whether or not the
        /// post later succeeds.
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
        /// Holds the viewer URL built by Pagare. DisplayPagare is set only after this has been
        /// assigned.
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
        public Command BuscarResumenCommand { get; set; }
        public Command CerrarResumenCommand { get; set; }
        public Command SolicitarTiempoAireCommand { get; set; }
        public Command PagareCommand { get; set; }
        #endregion
        #region Constructor
        /// <summary>
        /// Monto50 starts true, so a summary requested without touching the flags uses 50. Both
        /// loaders are async void and are not awaited, so the constructor returns before the
        /// personal data arrives.
        /// </summary>
        public TiempoAireViewModel(INavigation navigation,long id, long idUser)
        {
            Navigation = navigation;

            this.IdProductoFinanciero = id;
            this.IdUser = idUser;

            Monto50 = true;

            BuscarResumenCommand    = new Command(BuscarResumen);
            CerrarResumenCommand    = new Command(CerrarResumen);
            SolicitarTiempoAireCommand = new Command(SolicitarTiempoAire);
            PagareCommand = new Command(Pagare);

            BuscarCompanys();
            BuscarDatosPersonales();
        }
        #endregion

        /// <summary>
        /// Contains no await, so it runs synchronously and IsBusy is raised and lowered within the
        /// same call.
        /// </summary>
        private async void BuscarCompanys()
        {
            IsBusy = true;
            var model = new CatalogosModel();
            Companias = model.GetCompanyTiempoAire();
            IsBusy = false;
        }

        private async void BuscarDatosPersonales()
        {
            IsBusy = true;
            var modelo = new RegistroDatosPersonalesModel();
            // Settings.IdHolder is parsed as a long here and in each request below. A non-numeric
            // setting throws before any alert can be shown.
            var response = await modelo.GetAsyncHoler(IdUser, long.Parse(Settings.IdHolder));
            // Property updates and alerts are pushed to the UI thread, because the code after the
            // await may resume on another thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    // Sets the number before selecting it, so the MiTelefonoSelected setter copies
                    // the formatted value into Telefono.
                    MiTelefono = response.Result.Telefono;
                    MiTelefonoSelected = true;
                }
                IsBusy = false;
            });
        }

        private async void BuscarResumen()
        {
            IsBusy = true;
            var model = new ComisionModel();

            // The largest selected flag wins. With Monto50 and Monto200 both true, Monto becomes
            // 200. With no flag set it becomes 0 and the first check stops.
            Monto = monto200 ? 200 : monto100 ? 100 : monto50 ? 50 : 0;
            if(Monto == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes seleccionar un monto", "Ok");
                IsBusy = false;
                return;
            }

            // Company and phone are checked here, but the commission request below sends only the
            // amount, the ids, the modality and a fixed term of 1.
            if(SelectedCompany == null)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes seleccionar una compañia", "Ok");
                IsBusy = false;
                return;
            }

            if (string.IsNullOrWhiteSpace(Telefono))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes ingresar un telefono", "Ok");
                IsBusy = false;
                return;
            }

            var item = new SolicitudComision
            {
                Monto = this.Monto,
                IdHolder= long.Parse(Settings.IdHolder),
                IdUser = IdUser,
                IdModalidadAsignacion = ModalidadAsignacion.TiempoAire,
                IdProductoFinanciero = this.IdProductoFinanciero,
                Plazo = 1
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
                    // A summary is shown only on success. On error the previous ResumenSolicitud
                    // and ShowResumen are left as they were.
                    ResumenSolicitud = response.Result;
                    ShowResumen = true;
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Monto is not recomputed from the flags here. It carries whatever the last BuscarResumen
        /// set, so changing a flag after viewing the summary does not change the amount sent.
        /// </summary>
        public async void SolicitarTiempoAire()
        {
            IsBusy = true;

            if (Monto == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes seleccionar un monto", "Ok");
                IsBusy = false;
                return;
            }

            if (SelectedCompany == null)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes seleccionar una compañia", "Ok");
                IsBusy = false;
                return;
            }

            if (string.IsNullOrWhiteSpace(Telefono))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes ingresar un telefono", "Ok");
                IsBusy = false;
                return;
            }

            // This is the only check absent from BuscarResumen. The PIN is required just for the
            // actual top-up.
            if (string.IsNullOrEmpty(Password))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debe ingresar su pin.", "Ok");
                IsBusy = false;
                return;
            }

            var model = new TiempoAireModel();

            var item = new SolicitudTiempoAire
            {
                IdHolder = long.Parse(Settings.IdHolder),
                Monto = this.Monto,
                IdCompany= SelectedCompany.Id,
                IdModalidadAsignacion=ModalidadAsignacion.TiempoAire,
                IdProductoFinanciero=this.IdProductoFinanciero,
                IdUser=this.IdUser,
                Telefono=this.Telefono,
                Plazo = 1,
                Pin= Password
            };
            
            // The popup is closed and the PIN cleared before awaiting the post. After an error
            // response the user must reopen the popup and type the PIN again.
            DisplayPopUpPin = false;
            Password = string.Empty;

            var response = await model.PostAsync(item);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Correcto", "Tu recarga de Tiempo Aire se realizó con éxito." + Environment.NewLine + "Puedes revisar el resumen de la operación en la sección \"Movimientos\".", "Ok");
                    // Runs only after the user dismisses the success alert, then pops this page
                    // with animation.
                    await this.Navigation.PopAsync(true);
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Needs ResumenSolicitud, read below for FechaVencimiento. Calling this before a
        /// successful BuscarResumen would dereference a null summary.
        /// </summary>
        private async void Pagare()
        {
            IsBusy = true;
            var model = new PagareModel();
            var item = new SolicitudComision
            {
                Monto = this.Monto,
                IdHolder = long.Parse(Settings.IdHolder),
                IdUser = IdUser,
                IdModalidadAsignacion = ModalidadAsignacion.TiempoAire,
                IdProductoFinanciero = this.IdProductoFinanciero,
                Plazo = 1,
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
                    // response.Result is treated as a document URL. It is escaped so it can be
                    // passed as the url query parameter of the Google Docs viewer, which lets the
                    // web view render the file.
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
        /// Clears AceptoOrdenPago along with hiding the summary, so reopening a summary requires
        /// the acceptance to be given again.
        /// </summary>
        private void CerrarResumen(object obj)
        {
            ShowResumen = false;
            AceptoOrdenPago = false;
        }
    }
}

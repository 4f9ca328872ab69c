/*
 * Runs a promoter's client-process screen for one credit: it loads that credit's client data,
 * keeps it in two bindable properties and exposes commands that open the enrolment, document,
 * contract and credit pages for editing. BuscarInformacionCliente fetches the credit by the id
 * given to the constructor, stores the raw result in ConfiguracionCredito and builds a
 * ClienteConfiguracion from it. Almost every navigation handler returns early while Configuracion
 * is null, so the load must succeed before those commands do anything. Each push is skipped when a
 * page of the same type is already on the modal or navigation stack. Logout asks for confirmation,
 * calls LogOutAsync and then raises CerrarSesion for whoever subscribed.
 */
using Belletor.App.Entities;
using Belletor.App.Models;
using Belletor.App.Models.Promotor;
using Belletor.App.Views.Cliente;
using Belletor.App.Views.Common;
using Belletor.App.Views.Enrolamiento;
using Belletor.App.Views.ProductoFinanciero;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Promotor
{
    public class ProcesoClienteViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once by the constructor; every push and pop in this class goes through it.
        /// </summary>
        INavigation Navigation = null;

        #region Eventos
        /// <summary>
        /// Raised through OnCerrarSesion only after the user confirms and LogOutAsync has finished.
        /// </summary>
        public event EventHandler CerrarSesion;
        #endregion

        #region Propiedades
        string version;
        /// <summary>
        /// Filled once in the constructor as "v. " followed by VersionTracking.CurrentVersion, for
        /// display.
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
                OnPropertyChanged("Version");
            }
        }

        CreditoClienteConfiguracion configuracionCredito;
        /// <summary>
        /// Holds the whole result of GetAsync, with Modalidad already replaced from Settings, and
        /// is handed unchanged to CreditoTercerizadoPage by CreditoTapped and EditarCredito.
        /// </summary>
        public CreditoClienteConfiguracion ConfiguracionCredito
        {
            get
            {
                return configuracionCredito;
            }
            set
            {
                configuracionCredito = value;
                OnPropertyChanged("ConfiguracionCredito");
            }
        }

        ClienteConfiguracion configuracion;
        /// <summary>
        /// Null until BuscarInformacionCliente succeeds; the handlers read DatosValidados and
        /// IdUser from it and pass it to every enrolment page.
        /// </summary>
        public ClienteConfiguracion Configuracion
        {
            get
            {
                return configuracion;
            }
            set
            {
                configuracion = value;
                OnPropertyChanged("Configuracion");
            }
        }

        /// <summary>
        /// Credit id from the constructor, used as the key for both GetAsync and PostAsync.
        /// </summary>
        long IdCredito = 0;
        #endregion

        /// <summary>
        /// Handlers written with or without an object parameter both fit, because
        /// Xamarin.Forms.Command accepts an Action or an Action&lt;object&gt;.
        /// </summary>
        public ProcesoClienteViewModel(INavigation navigation, long idCredito)
        {
            Navigation = navigation;

            CerrarSesionCommand = new Xamarin.Forms.Command(CerrarSesionTapped);
            DatosPersonalesCommand = new Xamarin.Forms.Command(DatosPersonalesTapped);
            AcercaDeCommand = new Xamarin.Forms.Command(AcercaDeTapped);            
            ValidacionDatosCommand = new Xamarin.Forms.Command(ValidacionDatosTapped);
            CorreoCommand = new Xamarin.Forms.Command(CorreoTapped);
            IneCommand = new Xamarin.Forms.Command(IneTapped);
            PasaporteCommand = new Xamarin.Forms.Command(PasaporteTapped);
            DomicilioCommand = new Xamarin.Forms.Command(DomicilioTapped);
            IngresosCommand = new Xamarin.Forms.Command(IngresosTapped);
            ContratoCommand = new Xamarin.Forms.Command(ContratoTapped);
            FirmaCommand = new Xamarin.Forms.Command(FirmaTapped);
            ContraseñaCommand = new Xamarin.Forms.Command(ContraseñaTapped);
            CreditoCommand = new Xamarin.Forms.Command(CreditoTapped);
            SolicitudCreditoCommand = new Xamarin.Forms.Command(SolicitudCreditoTapped);
            EnviarRevisionCommand = new Xamarin.Forms.Command(EnviarRevisionTapped);

            IdCredito = idCredito;

            Version = "v. " + VersionTracking.CurrentVersion;
        }

        /// <summary>
        /// Submits the credit for review with PostAsync and the stored id; it does not need
        /// Configuracion, so it works before the client data is loaded.
        /// </summary>
        async void EnviarRevisionTapped()
        {
            IsBusy = true;


            ClienteCreditoModel model = new ClienteCreditoModel();

            var result = await model.PostAsync(IdCredito);

            // The alert is shown on the main thread, and IsBusy is cleared inside this callback
            // only after the user dismisses the alert, whether the post failed or succeeded.
            Device.BeginInvokeOnMainThread(async () =>
            {

                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Correcto", "El crédito se envío a revisión correctamente.", "Ok");
                }

                IsBusy = false;
            });
        }

        #region Metodos Asincronos
        /// <summary>
        /// Public settable properties so the view can bind to them; all are assigned in the
        /// constructor.
        /// </summary>
        public Xamarin.Forms.Command DatosPersonalesCommand { get; set; }
        public Xamarin.Forms.Command AcercaDeCommand { get; set; }
        public Xamarin.Forms.Command CerrarSesionCommand { get; set; }
        public Xamarin.Forms.Command ValidacionDatosCommand { get; set; }
        public Xamarin.Forms.Command CorreoCommand { get; set; }
        public Xamarin.Forms.Command IneCommand { get; set; }
        public Xamarin.Forms.Command PasaporteCommand { get; set; }
        public Xamarin.Forms.Command DomicilioCommand { get; set; }
        public Xamarin.Forms.Command IngresosCommand { get; set; }
        public Xamarin.Forms.Command ContratoCommand { get; set; }
        public Xamarin.Forms.Command FirmaCommand { get; set; }
        public Xamarin.Forms.Command ContraseñaCommand { get; set; }
        public Xamarin.Forms.Command CreditoCommand { get; set; }
        public Xamarin.Forms.Command SolicitudCreditoCommand { get; set; }
        public Xamarin.Forms.Command EnviarRevisionCommand { get; set; }
        #endregion

        #region Metodos Internos

        void SolicitudCreditoTapped()
        {
            if (Configuracion == null) return;
            // All returns true on an empty stack, so a push happens unless a page of exactly this
            // runtime type is already on the modal stack or the navigation stack; tapping again
            // while the page is open does nothing.
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.SolicitudCreditoPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.SolicitudCreditoPage)))
                {
                    // Needs Configuracion loaded (checked above), since IdUser is read from it here.
                    Navigation.PushAsync(new Views.Enrolamiento.SolicitudCreditoPage(Configuracion, Operacion.Edicion, Configuracion.IdUser));
                }
            }
        }

        /// <summary>
        /// Nothing happens unless the user answers Si; OnCerrarSesion runs only after LogOutAsync
        /// has been awaited.
        /// </summary>
        async void CerrarSesionTapped(object obj)
        {
            var answer = await Application.Current.MainPage.DisplayAlert("Cerrar Sesión", "Está seguro qué deseas cerrar sesión", "Si", "No");
            if (answer)
            {
                LoginModel model = new LoginModel();
                await model.LogOutAsync();

                OnCerrarSesion();
            }
        }

        /// <summary>
        /// Needs no client data, so it has neither the Configuracion check nor the stack check the
        /// other handlers use.
        /// </summary>
        void AcercaDeTapped()
        {
            Navigation.PushAsync(new AcercaDePage());
        }

        void DatosPersonalesTapped(object obj)
        {
            // Opens the personal-data page in Edicion mode.
            if (Configuracion == null) return;
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.DatosPersonalesPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.DatosPersonalesPage)))
                {
                    Navigation.PushAsync(new Views.Enrolamiento.DatosPersonalesPage(Configuracion, Operacion.Edicion));
                }
            }
        }

        /// <summary>
        /// Opens the data-validation page in Edicion mode.
        /// </summary>
        void ValidacionDatosTapped(object obj)
        {
            if (Configuracion == null) return;
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.ValidacionDatosPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.ValidacionDatosPage)))
                {
                    Navigation.PushAsync(new Views.Enrolamiento.ValidacionDatosPage(Configuracion, Operacion.Edicion));
                }
            }
        }

        async void CorreoTapped(object obj)
        {
            if (Configuracion == null) return;
            // A validated email only shows an information alert and does not open CorreoPage; any
            // other status goes on to the stack check.
            if (Configuracion.DatosValidados.Email == EstatusValidacion.Validado)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "El correo electrónico ya se encuentra validado", "Ok");
                return;
            }

            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.CorreoPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.CorreoPage)))
                {
                    Navigation.PushAsync(new Views.Enrolamiento.CorreoPage(Configuracion, Operacion.Edicion));
                }
            }
        }

        async void IneTapped(object obj)
        {
            if (Configuracion == null) return;
            // Three cases: EnProcesoValidacion shows a notice and stops, Validado asks whether to
            // update and stops on NO, and any other status opens InePage directly.
            if (Configuracion.DatosValidados.Ine == EstatusValidacion.EnProcesoValidacion)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Estamos validanto tu INE, te notificaremos en cuanto finalice el proceso.", "Ok");
                return;
            }

            if (Configuracion.DatosValidados.Ine == EstatusValidacion.Validado)
            {
                var answer = await Application.Current.MainPage.DisplayAlert("Pregunta", "Tu INE ya se encuentra validada, ¿Deseas actualizarla?.", "SI", "NO");
                if (!answer)
                {
                    return;
                }
            }

            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.InePage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.InePage)))
                {
                    await Navigation.PushAsync(new Views.Enrolamiento.InePage(Configuracion, Operacion.Edicion));
                }
            }
        }

        void PasaporteTapped(object obj)
        {
            // Opens the passport page in Edicion mode.
            if (Configuracion == null) return;
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.PasaportePage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.PasaportePage)))
                {
                    Navigation.PushAsync(new Views.Enrolamiento.PasaportePage(Configuracion, Operacion.Edicion));
                }
            }
        }

        void DomicilioTapped(object obj)
        {
            // Opens the proof-of-address page in Edicion mode.
            if (Configuracion == null) return;
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.ComprobanteDomicilioPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.ComprobanteDomicilioPage)))
                {
                    Navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(Configuracion, Operacion.Edicion));
                }
            }
        }

        void IngresosTapped(object obj)
        {
            // Opens the proof-of-income page in Edicion mode.
            if (Configuracion == null) return;
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.ComprobanteIngresosPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.ComprobanteIngresosPage)))
                {
                    Navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(Configuracion, Operacion.Edicion));
                }
            }
        }

        void CreditoTapped()
        {
            // Passes false as the second argument, where EditarCredito passes true; both pass the
            // same ConfiguracionCredito.
            if (Configuracion == null) return;
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(CreditoTercerizadoPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(CreditoTercerizadoPage)))
                {
                    Navigation.PushAsync(new CreditoTercerizadoPage(Configuracion, false, ConfiguracionCredito));
                }
            }
        }

        /// <summary>
        /// Pops the top page first, then, once it is off the stack, reopens the credit page with
        /// the flag set to true and the current ConfiguracionCredito.
        /// </summary>
        public async void EditarCredito()
        {
            await Navigation.PopAsync();

            // Because the pop is awaited first, this check sees the stack without the removed
            // page, so a CreditoTercerizadoPage on top can be replaced by a new instance instead
            // of blocking the push.
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.ProductoFinanciero.CreditoTercerizadoPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.ProductoFinanciero.CreditoTercerizadoPage)))
                {
                    Navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(Configuracion, true, ConfiguracionCredito));
                }
            }
        }

        async void ContratoTapped(object obj)
        {
            if (Configuracion == null) return;
            // Any status other than Validado, including in-process ones, shows the alert and
            // leaves the contract page closed.
            if (Configuracion.DatosValidados.Contrato != EstatusValidacion.Validado)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "El contrato aún no se encuentra disponible, intentarlo mas tarde", "Ok");
                return;
            }

            // The contract page receives only Configuracion, with no Operacion argument.
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Cliente.ContratoConsultaPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Cliente.ContratoConsultaPage)))
                {
                    await Navigation.PushAsync(new Views.Cliente.ContratoConsultaPage(Configuracion));
                }
            }
        }

        async void FirmaTapped(object obj)
        {
            if (Configuracion == null) return;
            // Opens the signature page in Edicion mode.
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.FirmaPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.FirmaPage)))
                {
                    // This push passes true for the animated argument explicitly.
                    await Navigation.PushAsync(new Views.Enrolamiento.FirmaPage(Configuracion, Operacion.Edicion), true);
                }
            }
        }

        void ContraseñaTapped(object obj)
        {
            // Opens the password page in Edicion mode.
            if (Configuracion == null) return;
            if (Navigation.ModalStack.All(x => x.GetType() != typeof(Views.Enrolamiento.PasswordPage)))
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(Views.Enrolamiento.PasswordPage)))
                {
                    Navigation.PushAsync(new Views.Enrolamiento.PasswordPage(Configuracion, Operacion.Edicion));
                }
            }
        }

        protected virtual void OnCerrarSesion()
        {
            // Copying the delegate to a local first means that a subscriber removed between the
            // null check and the call cannot leave a null to invoke.
            EventHandler handler = CerrarSesion;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Loads the client data for IdCredito; on failure it shows the error and leaves
        /// Configuracion and ConfiguracionCredito as they were.
        /// </summary>
        public async void BuscarInformacionCliente()
        {
            // Returns when IsBusy is set, so a second call made while GetAsync is still awaited
            // starts no second request.
            if (IsBusy)
                return;

            IsBusy = true;


            ClienteCreditoModel model = new ClienteCreditoModel();

            var result = await model.GetAsync(IdCredito);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // Modalidad from the server is overwritten with the locally stored
                    // Settings.Modalidad before the result is stored, so both ConfiguracionCredito
                    // and the Configuracion built below carry the setting's value.
                    result.Result.Modalidad = (Modalidad)Settings.Modalidad;

                    ConfiguracionCredito = result.Result;

                    var _clienteConfiguracion = result.Result;

                    // Copies the fields the enrolment pages use; the requirement lists ending in
                    // Pf on the credit result go into properties ending in Holder, and
                    // DatosValidados is the value CorreoTapped, IneTapped and ContratoTapped
                    // check.
                    Configuracion = new ClienteConfiguracion()
                    {
                        IdHolder = _clienteConfiguracion.IdHolder,
                        IdUser = _clienteConfiguracion.IdUser,
                        Nombre = _clienteConfiguracion.Nombre,
                        Email = _clienteConfiguracion.Email,
                        Modalidad = _clienteConfiguracion.Modalidad,
                        ValidacionSelfie = _clienteConfiguracion.ValidacionSelfie,
                        ValidacionComprobanteDomicilio = _clienteConfiguracion.ValidacionComprobanteDomicilio,
                        ValidacionComprobanteIngresos = _clienteConfiguracion.ValidacionComprobanteIngresos,
                        ValidacionContrato = _clienteConfiguracion.ValidacionContrato,
                        ValidacionCorreoElectronico = _clienteConfiguracion.ValidacionCorreoElectronico,
                        ValidacionDatos = _clienteConfiguracion.ValidacionDatos,
                        ValidacionDatosPersonales = _clienteConfiguracion.ValidacionDatosPersonales,
                        ValidacionFirma = _clienteConfiguracion.ValidacionFirma,
                        ValidacionIne = _clienteConfiguracion.ValidacionIne,
                        ValidacionPasaporte = _clienteConfiguracion.ValidacionPasaporte,
                        DatosValidados = _clienteConfiguracion.DatosValidados,
                        DatosValidadosObservaciones = _clienteConfiguracion.DatosValidadosObservaciones,
                        DatosFinancierosRequeridosHolder = _clienteConfiguracion.DatosFinancierosRequeridosPf,
                        DatosLaboralesRequeridosHolder = _clienteConfiguracion.DatosLaboralesRequeridosPf,
                        DatosPersonalesRequeridosHolder = _clienteConfiguracion.DatosPersonalesRequeridosPf,
                        DocumentacionRequeridaHolder = _clienteConfiguracion.DocumentacionRequeridaPf,
                        IngresosRequeridosHolder = _clienteConfiguracion.IngresosRequeridosPf
                    };

                    OnPropertyChanged("Configuracion");
                }
            });

            // Cleared right after the main-thread callback is queued, not inside it, so the guard
            // at the top only blocks calls made while GetAsync is in flight and not while the
            // error alert is on screen.
            IsBusy = false;
        }
        #endregion
    }
}

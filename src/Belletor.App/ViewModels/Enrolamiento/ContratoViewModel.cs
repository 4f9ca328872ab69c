/*
 * Runs the contract step of enrolment, which always counts as an Alta operation. On construction
 * it fetches the contract text into ContractText and builds the review notes. Two tap commands
 * load other documents into one shared modal through ContratoModel.GetAsyncHolder: each sets
 * ModalTitle, resets ModalText, awaits the text, and then shows the modal. Any fetch error alerts
 * and pops the page. Continuar advances the enrolment flow without a server call.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using System;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
    /// <summary>
    /// The modal properties are shared by both documents, so the most recent tap decides what
    /// ModalTitle and ModalText show.
    /// </summary>
    public class ContratoViewModel : BaseViewModel
    {
        #region Variables
        private ClienteConfiguracion configuracion;
        private string contractText;
        private string modalText;
        private bool btnContratoServicoCheck;
        private bool btnAceptarAvisosPrivaciadadCheck;
        private bool btnAceptarTerminosCodicionesCheck;
        private bool btnAceptarTodoCheck;
        private string modalTitle;
        /// <summary>
        /// The modal opens when either tap handler finishes its request.
        /// </summary>
        private bool modalShow;
        private bool btnAceptarTodoShow;
        private string observaciones;
        private bool hasObservaciones;
        #endregion

        #region Propiedades
        public string ContractText { get => contractText; set { contractText = value; OnPropertyChanged("ContractText"); } }
        public string ModalText { get => modalText; set { modalText = value; OnPropertyChanged("ModalText"); } }
        public bool BtnContratoServicoCheck { get => btnContratoServicoCheck; set { btnContratoServicoCheck = value; OnPropertyChanged("BtnContratoServicoCheck"); } }
        public bool BtnAceptarAvisosPrivaciadadCheck { get => btnAceptarAvisosPrivaciadadCheck; set { btnAceptarAvisosPrivaciadadCheck = value; OnPropertyChanged("BtnAceptarAvisosPrivaciadadCheck"); } }
        public bool BtnAceptarTerminosCodicionesCheck { get => btnAceptarTerminosCodicionesCheck; set { btnAceptarTerminosCodicionesCheck = value; OnPropertyChanged("BtnAceptarTerminosCodicionesCheck"); } }
        public bool BtnAceptarTodoCheck { get => btnAceptarTodoCheck; set { btnAceptarTodoCheck = value; OnPropertyChanged("BtnAceptarTodoCheck"); } }
        public string ModalTitle { get => modalTitle; set { modalTitle = value; OnPropertyChanged("ModalTitle"); } }
        public bool ModalShow { get => modalShow; set { modalShow = value; OnPropertyChanged("ModalShow"); } }
        public bool BtnAceptarTodoShow { get => btnAceptarTodoShow; set { btnAceptarTodoShow = value; OnPropertyChanged("BtnAceptarTodoShow"); } }
        public string Observaciones { get => observaciones; set { observaciones = value; OnPropertyChanged("Observaciones"); } }
        public bool HasObservaciones { get => hasObservaciones; set { hasObservaciones = value; OnPropertyChanged("HasObservaciones"); } }
        public ClienteConfiguracion Configuracion { get => configuracion; set { configuracion = value; OnPropertyChanged("Configuracion"); } }
        /// <summary>
        /// Fixed to Alta, so SetTitle always takes its registration branch on this page.
        /// </summary>
        public Operacion Operacion => Operacion.Alta;
        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command GetTextCommand { get; set; }
        public Command GetTextAvisoPrivacidadCommand { get; set; }
        public Command GetTextTerminosCommand { get; set; }
        public Command AvisosPrivaciadadCommand { get; set; }
        public Command TerminosCodicionesCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Only four commands are created here; the remaining command properties stay null.
        /// Configuracion must be non-null for the notes and the unawaited fetch.
        /// </summary>
        public ContratoViewModel(INavigation navigation, ClienteConfiguracion configuracion)
        {
            SetTitle(Operacion.Alta);

            Navigation = navigation;
            Configuracion = configuracion;
            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            AvisosPrivaciadadCommand = new Command(AvisosPrivaciadadTapped);
            TerminosCodicionesCommand = new Command(TerminosCodicionesTapped);
            GetObservaciones();

            Buscar();
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Runs unawaited from the constructor, so ContractText arrives after the page is built.
        /// </summary>
        private async void Buscar()
        {
            IsBusy = true;
            ContratoModel model = new ContratoModel();
            // The third argument selects the text: 1 is used here for ContractText, 3 with the
            // privacy-notice title, and 2 with the terms title.
            RootObject<string> rootObject = await model.GetAsyncHolder(Configuracion.IdHolder, Configuracion.IdUser, 1); 
            Device.BeginInvokeOnMainThread(async () =>
            {
                // On error the alert is followed by popping the page, so the user is sent back
                // rather than left without contract text.
                if (rootObject.Error) { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "OK"); await Navigation.PopAsync(); }
                else { ContractText = rootObject.Result; }
            });
            IsBusy = false;

        }

        private async void AtrasClicked(object obj)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Requests the text paired with 3 and shows it in the shared modal.
        /// </summary>
        private async void AvisosPrivaciadadTapped(object obj)
        {
            ModalTitle = "Aviso de Privaciadad";
            IsBusy = true;
            ContratoModel model = new ContratoModel();
            RootObject<string> rootObject = await model.GetAsyncHolder(Configuracion.IdHolder, Configuracion.IdUser, 3);
            // Cleared after the request returns, but before the queued handler sets the new text.
            ModalText = "";
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (rootObject.Error) { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "OK"); await Navigation.PopAsync(); }
                else { ModalText = rootObject.Result; }
            });
            IsBusy = false;
            // Opens in both outcomes; on error the queued handler also pops the page underneath.
            ModalShow = true;

        }

        /// <summary>
        /// Same as the privacy-notice handler but with 2. Here ModalText is cleared before the
        /// request, so earlier text is gone while this one loads.
        /// </summary>
        private async void TerminosCodicionesTapped(object obj)
        {
            ModalTitle = "Términos y Condiciones";
            IsBusy = true;
            ContratoModel model = new ContratoModel();
            ModalText = "";
            RootObject<string> rootObject = await model.GetAsyncHolder(Configuracion.IdHolder, Configuracion.IdUser, 2);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (rootObject.Error) { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "OK"); await Navigation.PopAsync(); }
                else { ModalText = rootObject.Result; }
            });
            IsBusy = false;
            // Shown after the request completes, whether it failed or not.
            ModalShow = true;
        }

        /// <summary>
        /// Advances immediately. This method reads none of the acceptance flags, and
        /// typeof(ContratoPage) identifies the current screen to the flow.
        /// </summary>
        private async void ContinuarClicked(object obj)
        {
            FlujoEnrolamiento flujo = new FlujoEnrolamiento();
            flujo.SiguientePantalla(Navigation, configuracion, typeof(ContratoPage));
        }

        /// <summary>
        /// Example: a contract note "Z" gives "&lt;strong&gt;Contrato:&lt;/strong&gt;
        /// Z&lt;br/&gt;", and a blank note gives an empty string and HasObservaciones false.
        /// </summary>
        private async void GetObservaciones()
        {
            Observaciones = string.Empty;
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Contrato) ? string.Empty : "<strong>Contrato:</strong> " + Configuracion.DatosValidadosObservaciones.Contrato + "<br/>";
            HasObservaciones = !string.IsNullOrEmpty(Observaciones);
        }

        /// <summary>
        /// Called with Alta here, so promoter mode gets the client-registration title and other
        /// modes a registration title chosen by Settings.Aplicacion.
        /// </summary>
        private void SetTitle(Operacion operacion)
        {
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                if (operacion == Operacion.Alta)
                    Title = "Registrar Cliente";
                else
                    Title = "Contrato";
            }
            else
            {
                if (operacion == Operacion.Alta)
                {
                    if (Settings.Aplicacion == Aplicacion.Belletor)
                        Title = "Regístrate en Belletor";
                    else
                        Title = "Regístrate en PrinoTec";
                    
                }
                else
                    Title = "Contrato";
            }
        }
        #endregion
    }
}

/*
 * Shows a client's credit process as a set of validation badges, each a border and a label whose
 * color, visibility and text come from one integer status. The constructor builds the view model
 * from the page's navigation and the credit id, listens for its property changes and logout, and
 * binds it. Each time the page appears it asks the view model to load the client, and when the
 * view model announces a new Configuracion the handler repaints all nine badges. Edit messages
 * reach the view model until the page leaves its parent, when that subscription is dropped.
 */
using System;
using System.ComponentModel;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using Belletor.App.ViewModels.Promotor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Promotor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcesoClientePage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and used by every handler, so it is never null once
        /// construction ends.
        /// </summary>
        private ProcesoClienteViewModel viewModel;

        public ProcesoClientePage(long idCredito)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            // The view model gets this page's Navigation so it can push or pop pages itself.
            viewModel = new ProcesoClienteViewModel(Navigation, idCredito);
            // Hooked before BindingContext is set, so a change raised during binding still
            // repaints the badges.
            viewModel.PropertyChanged += ViewModelOnPropertyChanged;
            // After logout the app shows its signed-out start page, as the promoter tabs do.
            viewModel.CerrarSesion += (sender, e) => MessagingCenter.Send((App)Application.Current, "Ingresar");
            BindingContext = viewModel;
            // Each "EditarCredito" message from a DatosPersonalesViewModel is forwarded to this
            // page's view model while the page is on the navigation stack (see OnParentSet).
            MessagingCenter.Subscribe<DatosPersonalesViewModel>(this, "EditarCredito",
                EditarCredito);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A popped page leaves a later edit to the page opened after it.
            if (Parent == null)
                MessagingCenter.Unsubscribe<DatosPersonalesViewModel>(this, "EditarCredito");
        }

        /// <summary>
        /// The sender is not used; any "EditarCredito" message triggers the same edit on this
        /// page's credit.
        /// </summary>
        private void EditarCredito(DatosPersonalesViewModel obj)
        {
            viewModel.EditarCredito();
        }
        

        /// <summary>
        /// Only a change to Configuracion repaints. ConfiguracionCredito is read here as well, so
        /// it must already hold current values, and both must be non-null, when Configuracion is
        /// announced; a change to ConfiguracionCredito alone repaints nothing.
        /// </summary>
        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each badge below applies the same three helpers to one status, so a badge's color,
            // visibility and text always agree.
            if (e.PropertyName == nameof(viewModel.Configuracion))
            {
                //Datos Personales
                DatosPersonalesBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionDatosPersonales);
                DatosPersonalesBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionDatosPersonales);
                DatosPersonalesText.Text = GetText(viewModel.Configuracion.ValidacionDatosPersonales);

                //Validacion Datos
                ValidacionDatosBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionDatos);
                ValidacionDatosBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionDatos);
                ValidacionDatosText.Text = GetText(viewModel.Configuracion.ValidacionDatos);
                //CorreoElectronico
                CorreoElectronicoBorder.BackgroundColor =
                    GetColor(viewModel.Configuracion.ValidacionCorreoElectronico);
                CorreoElectronicoBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionCorreoElectronico);
                CorreoElectronicoText.Text = GetText(viewModel.Configuracion.ValidacionCorreoElectronico);
                //Ine
                IneBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionIne);
                IneBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionIne);
                IneText.Text = GetText(viewModel.Configuracion.ValidacionIne);
                //Pasaporte
                PasaporteBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionPasaporte);
                PasaporteBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionPasaporte);
                PasaporteText.Text = GetText(viewModel.Configuracion.ValidacionPasaporte);
                //Comprobante Domicilio
                ComprobanteDomicilioBorder.BackgroundColor =
                    GetColor(viewModel.Configuracion.ValidacionComprobanteDomicilio);
                ComprobanteDomicilioBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionComprobanteDomicilio);
                ComprobanteDomicilioText.Text = GetText(viewModel.Configuracion.ValidacionComprobanteDomicilio);
                //Comprobante Ingresos
                ComprobanteIngresosBorder.BackgroundColor =
                    GetColor(viewModel.Configuracion.ValidacionComprobanteIngresos);
                ComprobanteIngresosBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionComprobanteIngresos);
                ComprobanteIngresosText.Text = GetText(viewModel.Configuracion.ValidacionComprobanteIngresos);
                //Creditos
                CreditosBorder.BackgroundColor = GetColor(viewModel.ConfiguracionCredito.ValidacionCredito);
                CreditosBorder.IsVisible = GetVisible(viewModel.ConfiguracionCredito.ValidacionCredito);
                CreditoText.Text = GetText(viewModel.ConfiguracionCredito.ValidacionCredito);
                //Solicitud de Credito
                SolicitudCreditoBorder.BackgroundColor =
                    GetColor(viewModel.ConfiguracionCredito.ValidacionSolicitudCredito);
                SolicitudCreditoBorder.IsVisible =
                    GetVisible(viewModel.ConfiguracionCredito.ValidacionSolicitudCredito);
                SolicitudCreditoText.Text = GetText(viewModel.ConfiguracionCredito.ValidacionSolicitudCredito);
            }
        }

        /// <summary>
        /// Runs on every appearance, including a return from a page pushed over this one, so badges
        /// reflect edits made there.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.BuscarInformacionCliente();
        }

        /// <summary>
        /// Unknown status values give an empty label rather than throwing.
        /// </summary>
        string GetText(int valor)
        {
            switch (valor)
            {
                case EstatusValidacion.NoRequerido:
                    return "No requerido";
                case EstatusValidacion.EnProcesoValidacion:
                    return "En proceso";
                case EstatusValidacion.Requerido:
                    return "Requerido";
                case EstatusValidacion.Incorrecto:
                    return "Incorrecto";
                case EstatusValidacion.Validado:
                    return "Validado";
            }

            return "";
        }

        /// <summary>
        /// Statuses fall into three color groups. For example, Incorrecto shares "#dc4e41" with
        /// Requerido, and any unlisted value gets the same color as NoRequerido and
        /// EnProcesoValidacion.
        /// </summary>
        Color GetColor(int valor)
        {
            switch (valor)
            {
                case EstatusValidacion.NoRequerido:
                case EstatusValidacion.EnProcesoValidacion:
                    return Color.FromHex("#3b5998");
                case EstatusValidacion.Requerido:
                case EstatusValidacion.Incorrecto:
                    return Color.FromHex("#dc4e41");
                case EstatusValidacion.Validado:
                    return Color.FromHex("#04B875");
            }
            return Color.FromHex("#3b5998");
        }

        /// <summary>
        /// NoRequerido and any unlisted value hide the badge; the other four statuses show it. For
        /// example, Validado gives a visible badge colored "#04B875" with the text "Validado".
        /// </summary>
        bool GetVisible(int valor)
        {
            switch (valor)
            {
                case EstatusValidacion.NoRequerido:
                    return false;
                case EstatusValidacion.Requerido:
                case EstatusValidacion.EnProcesoValidacion:
                case EstatusValidacion.Validado:
                case EstatusValidacion.Incorrecto:
                    return true;
            }

            return false;
        }
    }
}

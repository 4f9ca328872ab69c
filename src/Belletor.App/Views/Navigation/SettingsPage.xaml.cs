/*
 * Code-behind for a settings page that shows the state of ten client validation checks and passes
 * on the view model's logout request. The constructor builds the view model, subscribes to its
 * events and binds it. Each time the page appears, the view model is asked to fetch client data.
 * When it reports a new Configuracion, the handler maps each check's integer state to a badge
 * colour, visibility and Spanish label through three helper methods. The view model's CerrarSesion
 * event is re-raised as the page's own event, with the page as sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Belletor.App.Entities;
using Belletor.App.ViewModels.Navigation;

namespace Belletor.App.Views.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and shared by the event handlers and OnAppearing for the
        /// page's lifetime.
        /// </summary>
        SettingsViewModel viewModel;

        /// <summary>
        /// Raised whenever the view model raises its own CerrarSesion, so subscribers decide what
        /// logging out does at page level.
        /// </summary>
        public event EventHandler CerrarSesion;

        public SettingsPage()
        {
            InitializeComponent();
            ImageLogo.Source = Settings.Logo;
            // The page's Navigation is passed in so the view model can navigate without a
            // reference to the page.
            viewModel = new SettingsViewModel(Navigation);
            viewModel.CerrarSesion += OnCerrarSesion;
            // Subscribed before the view model becomes the binding context, so a Configuracion
            // change is caught from the first load.
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            BindingContext = viewModel;
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Configuracion changes refresh the badges; all other property names are ignored.
            // Configuracion is read ten times below, so it must be non-null when this notification
            // fires.
            if (e.PropertyName == nameof(viewModel.Configuracion))
            {
                // Each row applies the same three mappings to one state. For example, Requerido
                // gives the colour it shares with Incorrecto, a visible badge and the text
                // "Requerido".
                DatosPersonalesBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionDatosPersonales);
                DatosPersonalesBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionDatosPersonales);
                DatosPersonalesText.Text = GetText(viewModel.Configuracion.ValidacionDatosPersonales);

                ValidacionDatosBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionDatos);
                ValidacionDatosBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionDatos);
                ValidacionDatosText.Text = GetText(viewModel.Configuracion.ValidacionDatos);

                CorreoElectronicoBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionCorreoElectronico);
                CorreoElectronicoBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionCorreoElectronico);
                CorreoElectronicoText.Text = GetText(viewModel.Configuracion.ValidacionCorreoElectronico);

                IneBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionIne);
                IneBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionIne);
                IneText.Text = GetText(viewModel.Configuracion.ValidacionIne);

                SelfieBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionSelfie);
                SelfieBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionSelfie);
                SelfieText.Text = GetText(viewModel.Configuracion.ValidacionSelfie);

                PasaporteBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionPasaporte);
                PasaporteBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionPasaporte);
                PasaporteText.Text = GetText(viewModel.Configuracion.ValidacionPasaporte);

                ComprobanteDomicilioBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionComprobanteDomicilio);
                ComprobanteDomicilioBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionComprobanteDomicilio);
                ComprobanteDomicilioText.Text = GetText(viewModel.Configuracion.ValidacionComprobanteDomicilio);

                ComprobanteIngresosBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionComprobanteIngresos);
                ComprobanteIngresosBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionComprobanteIngresos);
                ComprobanteIngresosText.Text = GetText(viewModel.Configuracion.ValidacionComprobanteIngresos);

                ContratoBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionContrato);
                ContratoBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionContrato);
                ContratoText.Text = GetText(viewModel.Configuracion.ValidacionContrato);

                FirmaBorder.BackgroundColor = GetColor(viewModel.Configuracion.ValidacionFirma);
                FirmaBorder.IsVisible = GetVisible(viewModel.Configuracion.ValidacionFirma);
                FirmaText.Text = GetText(viewModel.Configuracion.ValidacionFirma);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so coming back to the page fetches the data again. Results
            // reach the badges only through the PropertyChanged handler.
            viewModel.BuscarInformacionCliente();
        }

        void OnCerrarSesion(object sender, EventArgs e)
        {
            // The page is sent as sender, not the view model, and any event data from the view
            // model is dropped.
            CerrarSesion?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Maps a state to a Spanish label; any value outside the five listed states gives an empty
        /// string.
        /// </summary>
        string GetText(int valor)
        {
            switch (valor)
            {
                case (int)EstadoConfiguracion.NoRequiere:
                    return "No requerido";

                case (int)EstadoConfiguracion.EnProceso:
                    return "En proceso";

                case (int)EstadoConfiguracion.Requerido:
                    return "Requerido";

                case (int)EstadoConfiguracion.Incorrecto:
                    return "Incorrecto";

                case (int)EstadoConfiguracion.Validado:
                    return "Validado";

                default:
                    return "";
            }
        }

        /// <summary>
        /// NoRequiere, EnProceso and any unlisted value share one colour. Requerido and Incorrecto
        /// share a second, and Validado has its own.
        /// </summary>
        Color GetColor(int valor)
        {
            switch (valor)
            {
                case (int)EstadoConfiguracion.NoRequiere:
                case (int)EstadoConfiguracion.EnProceso:
                    return Color.FromHex("#3b5998");

                case (int)EstadoConfiguracion.Requerido:
                case (int)EstadoConfiguracion.Incorrecto:
                    return Color.FromHex("#dc4e41");

                case (int)EstadoConfiguracion.Validado:
                    return Color.FromHex("#04B875");

                default:
                    return Color.FromHex("#3b5998");
            }
        }

        /// <summary>
        /// Only NoRequiere and unlisted values hide the badge. A check that is not required
        /// therefore shows nothing, even though GetColor and GetText still return values for it.
        /// </summary>
        bool GetVisible(int valor)
        {
            switch (valor)
            {
                case (int)EstadoConfiguracion.NoRequiere:
                    return false;

                case (int)EstadoConfiguracion.Requerido:
                case (int)EstadoConfiguracion.EnProceso:
                case (int)EstadoConfiguracion.Validado:
                case (int)EstadoConfiguracion.Incorrecto:
                    return true;

                default:
                    return false;
            }
        }
    }
}

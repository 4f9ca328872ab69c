/*
 * Shows the enrolment menu page, whose buttons each open one registration step page. Both
 * constructors bind a new view model to the page and build one ClienteConfiguracion with fixed
 * identifiers and empty validated data. Every step handler passes that same object to the page it
 * opens, so each step works on shared registration state. The header depends on the modality,
 * taken from the argument in one constructor and from stored settings in the other. Steps are
 * pushed onto the page's navigation stack in whatever order the user taps them.
 */
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroPage : ContentPage
    {
        /// <summary>
        /// Created once per RegistroPage and handed to every step page, so each new RegistroPage
        /// starts a fresh set of registration data.
        /// </summary>
        readonly Entities.ClienteConfiguracion _clienteConfiguracion;
        private readonly RegistroViewModel viewModel;
        public RegistroPage(Modalidad modalidad)
        {
            InitializeComponent();
            // The view model is given this page's Navigation, the same stack the button handlers
            // push onto.
            viewModel = new RegistroViewModel(this.Navigation, modalidad);
            BindingContext = viewModel;

            // Settings.Aplicacion equal to 1 selects the Belletor title; any other value selects
            // PrinoTec. The parameterless constructor skips this, leaving the XAML title.
            MainNavigation.LabelText = Entities.Settings.Aplicacion == Aplicacion.Belletor ? "Regístrate en Belletor": "Regístrate en PrinoTec";

            _clienteConfiguracion = new Entities.ClienteConfiguracion
            {
                IdUser = 75436,
                IdHolder = 3,
                DatosValidados = new ViewModels.Enrolamiento.ClienteDatosValidados()
            };

            ImageLogo.Source = Entities.Settings.Logo;

            // Exactly one header is visible: Promotor shows HeaderPromotor, and any other
            // Modalidad value shows HeaderCliente.
            if (modalidad == Modalidad.Promotor)
            {
                HeaderPromotor.IsVisible = true;
                HeaderCliente.IsVisible = false;
            }
            else
            {
                HeaderPromotor.IsVisible = false;
                HeaderCliente.IsVisible = true;
            }

        }

        /// <summary>
        /// The view model always gets Modalidad.Promotor here, but the header follows
        /// Settings.Modalidad, so the two can disagree when the stored setting is not Promotor.
        /// </summary>
        public RegistroPage()
        {
            InitializeComponent();
            viewModel = new RegistroViewModel(this.Navigation, Modalidad.Promotor);
            BindingContext = viewModel;

            _clienteConfiguracion = new Entities.ClienteConfiguracion
            {
                IdUser = 75436,
                IdHolder = 3,
                DatosValidados = new ViewModels.Enrolamiento.ClienteDatosValidados()
            };

            ImageLogo.Source = Entities.Settings.Logo;

            // Settings.Modalidad is compared as an int against the enum's numeric value.
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                HeaderPromotor.IsVisible = true;
                HeaderCliente.IsVisible = false;
            }
            else
            {
                HeaderPromotor.IsVisible = false;
                HeaderCliente.IsVisible = true;
            }
        }

        void BotonDatosPersonales_Clicked(object sender, EventArgs e)
        {
            // Operacion.Alta is passed to every step page that takes an Operacion argument,
            // together with the shared _clienteConfiguracion.
            this.Navigation.PushAsync(new DatosPersonalesPage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonPassword_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new PasswordPage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonValidacionDatos_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ValidacionDatosPage(_clienteConfiguracion, Operacion.Alta));
        }
        void BotonCorreoDatos_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new CorreoPage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonCelular_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new CelularPage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonIne_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new InePage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonSelfie_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SelfiePage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonContrato_Clicked(object sender, EventArgs e)
        {
            // ContratoPage is the only step opened without an Operacion argument.
            Navigation.PushAsync(new ContratoPage(_clienteConfiguracion));
        }

        void BotonFirma_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FirmaPage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonRegistroCorrecto_Clicked(object sender, EventArgs e)
        {
        }

        void BotonComprobanteDomicilio_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ComprobanteDomicilioPage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonComprobanteIngresos_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ComprobanteIngresosPage(_clienteConfiguracion, Operacion.Alta));
        }

        void BotonPasaporte_Clicked(object sender, EventArgs e)
        {
            // The passport step receives the same shared configuration with Operacion.Alta, like
            // the other document steps.
            Navigation.PushAsync(new PasaportePage(_clienteConfiguracion, Operacion.Alta));
        }
    }
}

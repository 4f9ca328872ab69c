/*
 * Landing page that greets with the app's name, broadcasts a sign-in request to whoever listens on
 * the application, or pushes the registration page in client mode.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Belletor.App.Entities;
using Entities = Belletor.App.Entities;
using Belletor.App.Views.Enrolamiento;

namespace Belletor.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public event EventHandler IniciarSesion;
        public HomePage()
        {
            InitializeComponent();

            // Any Aplicacion value other than Belletor falls back to the PrinoTec name.
            string aplicacionName = (Settings.Aplicacion == Aplicacion.Belletor) ? "Belletor" : "PrinoTec";
            LabelMensaje.Text = $"Creando una cuenta de {aplicacionName}, estarás a un paso de:";
        }

        private void IniciarSesionClicked(object sender, EventArgs e)
        {
            // Only subscribers registered for sender type App and the message "IniciarSesion"
            // receive this.
            MessagingCenter.Send(((App)Application.Current), "IniciarSesion");
        }

        void RegistrarseClicked(object sender, EventArgs e)
        {
            // Registration always starts in client mode here.
            Navigation.PushAsync(new RegistroPage(Modalidad.Cliente));
        }
    }
}

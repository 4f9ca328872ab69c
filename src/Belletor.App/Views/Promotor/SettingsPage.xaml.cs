/*
 * Settings page that shows the logo, binds to a SettingsViewModel, reloads client data whenever it
 * appears, and passes the view model's CerrarSesion event on to its own listeners.
 */
using System;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Promotor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        private SettingsViewModel viewModel;
        public event EventHandler CerrarSesion;

        public SettingsPage()
        {
            InitializeComponent();

            ImageLogo.Source = Settings.Logo;

            // Created after InitializeComponent so the page's Navigation is passed in.
            viewModel = new SettingsViewModel(Navigation);
            viewModel.CerrarSesion += OnCerrarSesion;
            
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // "Cambiar Contraseña" edits the loaded Configuracion.
            viewModel.BuscarInformacionCliente();
        }

        private void OnCerrarSesion(object sender, EventArgs e)
        {
            // Re-raised with the page as sender, so subscribers see the page rather than the view
            // model.
            CerrarSesion?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Sets up the promoter home page: it builds its view model around the page's navigation, fills the
 * header labels, logo and profile picture from Settings once, and forwards taps on three frames to
 * the matching view-model commands.
 */
using Belletor.App.Entities;
using Belletor.App.ViewModels.Promotor;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Promotor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InicioPromotorPage : ContentPage
    {
        private InicioPromotorViewModel viewModel;

        public InicioPromotorPage()
        {
            InitializeComponent();
            viewModel = new InicioPromotorViewModel(Navigation);
            BindingContext = viewModel;
            // Settings are read only here in the constructor, so later changes to them are not
            // shown until a new page is built.
            TxtNombreUsuario.Text = Settings.NombreUser;
            TxtEmpresa.Text = Settings.Empresa;
            TxtCorreo.Text = Settings.Correo;
            TxtBanco.Text = Settings.Banco;
            TxtCuenta.Text = Settings.Cuenta;
            ImageLogo.Source = Settings.Logo;
            // The Uri constructor throws on an empty or null string, so the picture is set only
            // when a value is stored.
            if (!string.IsNullOrWhiteSpace(Settings.ProfilePicture))
            {
                ProfilePicture.Uri = new Uri(Settings.ProfilePicture);
            }

            CreditosPendientesFrame.GestureRecognizers.Add(new TapGestureRecognizer(CreditosPendientesTapped));
            ComisionesFrame.GestureRecognizers.Add(new TapGestureRecognizer(ComisionesTapped));
            HistorialFrame.GestureRecognizers.Add(new TapGestureRecognizer(HistorialTapped));
        }

        private void HistorialTapped(View obj)
        {
            viewModel.HistorialCommand.Execute(null);
        }

        private void ComisionesTapped(View obj)
        {
            viewModel.ComisionesCommand.Execute(null);
        }

        /// <summary>
        /// Uses the two-argument tap overload; both arguments are ignored.
        /// </summary>
        private void CreditosPendientesTapped(View arg1, object arg2)
        {
            viewModel.CreditosPendientesCommand.Execute(null);
        }
    }
}

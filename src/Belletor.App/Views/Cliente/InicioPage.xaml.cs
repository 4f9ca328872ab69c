/*
 * Builds the client start page by binding a new view model, then copying stored Settings values
 * into the profile labels, logo and profile picture once, at construction.
 */
using System;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Cliente;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Cliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InicioPage : ContentPage
    {
        readonly InicioViewModel viewModel;

        public InicioPage()
        {
            InitializeComponent();

            viewModel = new InicioViewModel(Navigation);
            BindingContext = viewModel;

            // These values are read only here, so later Settings changes appear only on a newly
            // built page.
            TxtNombreUsuario.Text = Settings.NombreUser;
            TxtEmpresa.Text = Settings.Empresa;
            TxtCorreo.Text = Settings.Correo;
            TxtBanco.Text = Settings.Banco;
            TxtCuenta.Text = Settings.Cuenta;
            ImageLogo.Source = Settings.Logo;

            // Blank values skip the picture; any other value must parse as an absolute URI, or the
            // Uri constructor throws and the page fails to build.
            if (!string.IsNullOrWhiteSpace(Settings.ProfilePicture))
            {

                ProfilePicture.Uri = new Uri(Settings.ProfilePicture);

            }

        }
    }
}

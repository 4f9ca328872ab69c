/*
 * Code-behind that creates and binds the page's view model, calls its BuscarColonia when the
 * postal code entry loses focus, and opens the comments popup from the main navigation click.
 */
using Belletor.App.Controls;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using Syncfusion.XForms.ComboBox;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidacionDatosPage : ContentPage
    {
        private ValidacionDatosViewModel viewModel;

        public ValidacionDatosPage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            InitializeComponent();
            // The view model gets this page's Navigation plus the configuration and operation, and
            // is created before BindingContext is set.
            viewModel = new ValidacionDatosViewModel(Navigation, configuracion, operacion);
            BindingContext = viewModel;
            // Done after InitializeComponent, because popUpComentarios exists only once the XAML
            // has loaded.
            popUpComentarios.PopupView.ContentTemplate = ComentariosContentTemplate;
        }

        /// <summary>
        /// Runs on every focus loss, even if the postal code did not change.
        /// </summary>
        private void CodigoPostalEntry_Unfocused(object sender, FocusEventArgs e) => viewModel.BuscarColonia();

        private void MainLabelNavigation_OnClicked(object sender, EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            // StaysOpen keeps the popup open when the user taps outside it.
            popUpComentarios.StaysOpen = true;
        }
    }
}

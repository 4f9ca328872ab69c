/*
 * Creates a view model bound to this page, sends taps on the receipt image to its photo capture,
 * picks the header text by application, and opens a comments popup from the header.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    using Entities;
    using ViewModels.Enrolamiento;
    using Syncfusion.XForms.PopupLayout;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComprobanteIngresosPage : ContentPage
    {
        private readonly ComprobanteIngresosViewModel viewModel;

        public ComprobanteIngresosPage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            InitializeComponent();
            // The page's Navigation is passed in so the view model can move between pages itself.
            viewModel = new ComprobanteIngresosViewModel(Navigation, configuracion, operacion);
            BindingContext = viewModel;
            ImagenComprobanteIngresos.GestureRecognizers.Add(new TapGestureRecognizer(async view => await viewModel.TakePhoto()));
            // Any setting other than Belletor gets the second text.
            MainNavigation.LabelText = Settings.Aplicacion == Aplicacion.Belletor ? "Regístrate en Belletor" : "Regístrate en PrinoTec";
        }

        private void MainLabelNavigation_OnClicked(object sender, System.EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            // This keeps the popup from closing on a tap outside it.
            popUpComentarios.StaysOpen = true;
        }
    }
}

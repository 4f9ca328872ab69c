/*
 * Builds the page's view model from its navigation, configuration and operation, binds it, and
 * makes a tap on the image start a photo capture; a clicked handler opens the comments popup.
 */
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComprobanteDomicilioPage : ContentPage
    {
        readonly ComprobanteDomicilioViewModel viewModel;

        public ComprobanteDomicilioPage(ClienteConfiguracion configuracion , Operacion operacion)
        {
            InitializeComponent();

            viewModel = new ComprobanteDomicilioViewModel(Navigation, configuracion , operacion);
            // The XAML bindings and the tap handler share this one view model instance.
            BindingContext = viewModel;

            // This is added after the view model is assigned, so the handler never sees a null
            // field.
            ImagenComprobanteDomicilio.GestureRecognizers.Add(new TapGestureRecognizer (async (view) =>
            {
                await viewModel.TakePhoto(); 
            }));
        }

        private void MainLabelNavigation_OnClicked(object sender, System.EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            popUpComentarios.StaysOpen = true;
        }
    }
}

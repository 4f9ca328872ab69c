/*
 * Builds the enrollment page's view model from the given configuration and operation, binds the
 * page to it, and opens a comments popup when the main label's navigation is clicked.
 */
using Belletor.App.ViewModels.Enrolamiento;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Belletor.App.Entities;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CorreoPage : ContentPage
    {
        private readonly CorreoViewModel viewModel;        

        public CorreoPage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            InitializeComponent();            
            viewModel = new CorreoViewModel(Navigation, configuracion, operacion);
            BindingContext = viewModel;
            // This must follow InitializeComponent, because popUpComentarios is created there.
            popUpComentarios.PopupView.ContentTemplate = CreateComentariosTemplate();
        }

        private void MainLabelNavigation_OnClicked(object sender, System.EventArgs e)
        {
            // The popup is opened first and then set to stay open.
            popUpComentarios.IsOpen = true;
            popUpComentarios.StaysOpen = true;
        }
    }
}

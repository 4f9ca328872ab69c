/*
 * Passport enrollment code-behind: binds a PasaporteViewModel, sends taps on the passport image to
 * its photo capture, and opens a comments popup from a button.
 */
using System;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasaportePage
    {
        private readonly PasaporteViewModel viewModel;
        
        public PasaportePage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            // This must run first because it creates ImagenPasaporte and popUpComentarios from the
            // XAML.
            InitializeComponent();
            viewModel = new PasaporteViewModel(Navigation, configuracion, operacion);
            BindingContext = viewModel;

            ImagenPasaporte.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                await viewModel.TakePhoto();
            }));
        }

        private void MainLabelNavigation_OnClicked(object sender, EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            // StaysOpen keeps the popup from closing on taps outside it.
            popUpComentarios.StaysOpen = true;
        }
    }    
}

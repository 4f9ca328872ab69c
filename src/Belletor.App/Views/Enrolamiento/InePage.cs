/*
 * Binds the page to an IneViewModel and turns taps on two images into modal IneCameraPage
 * captures; the two taps differ only in the flag they pass. Both captures report through one
 * shared handler, which closes the modal and hands successful photos to the view model for
 * rendering. A separate click handler opens the comments popup.
 */
using Belletor.App.ViewModels.Enrolamiento;
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InePage : ContentPage
    {
        private readonly IneViewModel viewModel;

        public InePage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            InitializeComponent();
            // The view model gets this page's Navigation along with the configuration and
            // operation it was given.
            viewModel = new IneViewModel(Navigation, configuracion, operacion);
            BindingContext = this.viewModel;
            this.ImagenIne.GestureRecognizers.Add(
                new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {

                        var cameraPage = new IneCameraPage(false);

                        // The handler is attached before the push, so the page already has a
                        // listener when it is shown.
                        cameraPage.OnPhotoResult += CameraPage_OnPhotoResult;

                        await this.Navigation.PushModalAsync(cameraPage);

                    })

                });
            this.ImagenIneBack.GestureRecognizers.Add(
                new TapGestureRecognizer
                {
                    Command = new Command(async () =>
                    {

                        var cameraPage = new IneCameraPage(true);

                        cameraPage.OnPhotoResult += CameraPage_OnPhotoResult;

                        await this.Navigation.PushModalAsync(cameraPage);
                    })
                });
        }

        private async void CameraPage_OnPhotoResult(PhotoResultEventArgs result)
        {
            // The modal is closed before Success is checked, so a failed capture just returns to
            // this page and the view model is not called.
            await this.Navigation.PopModalAsync();
            
            if (result.Success)
            {
                await this.viewModel.TakePhotoRender(result);
            }
            
        }
        private void MainLabelNavigation_OnClicked(object sender, System.EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            popUpComentarios.StaysOpen = true;
        }
    }
}

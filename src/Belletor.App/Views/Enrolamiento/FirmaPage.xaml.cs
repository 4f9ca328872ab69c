/*
 * Captures a drawn signature and hands its image to a FirmaViewModel, which this page creates with
 * its own navigation, configuration and operation. Each of the two submit buttons saves the pad,
 * shows the image in place of the prompt, stores it on the view model and runs one command.
 * Clearing restores the starting layout.
 */
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirmaPage : ContentPage
    {
        private readonly FirmaViewModel viewModel;
        
        public FirmaPage(ClienteConfiguracion conf,Operacion operacion)
        {
            InitializeComponent();
            signaturepad.MinimumStrokeWidth = 3;
            viewModel = new FirmaViewModel(Navigation,conf,operacion);
            BindingContext = viewModel;
            // For Alta the preview container starts hidden, so only the pad shows until a save
            // yields an image.
            if (operacion == Operacion.Alta)
            {
                imgContainer.IsVisible = false;
            }
        }

        private async void Save_ClickedAsync(object sender, EventArgs e)
        {
            // Save has to run before ImageSource is read; a null result sends control to the
            // alert, and nothing is stored or executed.
            signaturepad.Save();
           if (signaturepad.ImageSource != null)
            {
                imgFirma.Source = signaturepad.ImageSource;
                // The image is stored before the command runs, so the command reads the new
                // signature.
                viewModel.ImgFirma = imgFirma.Source;
                singHere.IsVisible = false;
                imgContainer.IsVisible = true;
                viewModel.ContinuarCommand.Execute(sender);
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Mensaje", "No ha ingresado su firma.", "OK");
            }
        }

        private async void Edit_ClickedAsync(object sender, EventArgs e)
        {
            // Same flow as Save_ClickedAsync, except that it ends in EditarCommand.
            signaturepad.Save();
            if (signaturepad.ImageSource != null)
            {
                imgFirma.Source = signaturepad.ImageSource;
                viewModel.ImgFirma = imgFirma.Source;
                singHere.IsVisible = false;
                imgContainer.IsVisible = true;
                viewModel.EditarCommand.Execute(sender);
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Mensaje", "No ha ingresado su firma.", "OK");
            }
        }

        private void Clear_Clicked(object sender, EventArgs e)
        {
            // Reverses the visibility changes a successful save makes and drops the preview image.
            signaturepad.Clear();
            imgFirma.Source = null;
            imgContainer.IsVisible = false;
            singHere.IsVisible = true;
        }

        private void MainLabelNavigation_OnClicked(object sender, EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            popUpComentarios.StaysOpen = true;
        }
    }
}

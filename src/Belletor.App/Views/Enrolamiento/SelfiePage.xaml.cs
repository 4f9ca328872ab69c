/*
 * Code-behind for a selfie screen that builds a SelfieViewModel, binds the page to it, and starts
 * the view model's photo capture when the ImagenSelfie element is tapped.
 */
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelfiePage : ContentPage
    {
        private readonly SelfieViewModel viewModel;

        public SelfiePage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            // This must run first, since ImagenSelfie is only set once the XAML has loaded.
            InitializeComponent();
            this.viewModel = new SelfieViewModel(this.Navigation, configuracion, operacion);
            this.BindingContext = this.viewModel;
            this.ImagenSelfie.GestureRecognizers.Add(new TapGestureRecognizer(async view => await viewModel.TakePhoto()));
        }

    }
}

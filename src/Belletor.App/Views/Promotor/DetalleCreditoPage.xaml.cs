/*
 * Shows one credit's details by hiding the navigation bar, loading the XAML and binding a view
 * model built from the credit id.
 */
using Belletor.App.ViewModels.Promotor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Promotor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleCreditoPage : ContentPage
    {
        private DetalleCreditoViewModel viewModel;
        public DetalleCreditoPage(long idCredito)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            viewModel = new DetalleCreditoViewModel(idCredito);
            // Bindings declared in the XAML resolve against this view model from this point on.
            BindingContext = viewModel;
        }
    }
}

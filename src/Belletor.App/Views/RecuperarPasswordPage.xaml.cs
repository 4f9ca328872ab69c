/*
 * Code-behind for a XAML page that creates its view model with the page's navigation object and
 * sets it as the binding context.
 */
using Belletor.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecuperarPasswordPage : ContentPage
    {
        private readonly RecuperarPasswordViewModel viewModel;

        public RecuperarPasswordPage()
        {
            InitializeComponent();

            viewModel = new RecuperarPasswordViewModel(Navigation);

            // Bindings declared in the page's XAML resolve against this view model.
            BindingContext = viewModel;
        }
    }
}

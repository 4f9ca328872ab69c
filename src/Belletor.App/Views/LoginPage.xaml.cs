/*
 * Builds a login page from compiled XAML and binds it to a view model given the page's navigation
 * and auto-login flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Belletor.App.ViewModels;

namespace Belletor.App.Views
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
	{
        private readonly LoginViewModel viewModel;

        public LoginPage(bool autologin = false)
        {
            InitializeComponent();
            viewModel = new LoginViewModel(Navigation, autologin);
            // The XAML controls built by InitializeComponent bind to this view model.
            BindingContext = viewModel;
        }
	}
}

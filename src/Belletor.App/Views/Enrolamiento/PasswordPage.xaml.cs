/*
 * Builds the password registration page, handing the page's own navigation, the client
 * configuration and the operation to a view model that then serves as the binding context for the
 * XAML.
 */
using Belletor.App.ViewModels.Enrolamiento;
using Belletor.App.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Belletor.App.Views.Enrolamiento
{
    /// <summary>
    /// Página que permite registro de contraseña
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordPage : ContentPage
    {
        private readonly PasswordViewModel viewModel;
        /// <summary>
        /// Constructor
        /// </summary>
        public PasswordPage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            InitializeComponent();

            // Passing this page's Navigation lets the view model push or pop pages starting from
            // here.
            viewModel = new PasswordViewModel(Navigation, configuracion, operacion);

            BindingContext = viewModel;
        }
    }
}

using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    /// <summary>
    /// Phone step of the enrolment: sends a code by SMS to the number and confirms it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CelularPage : ContentPage
    {
        private readonly CelularViewModel viewModel;

        public CelularPage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            InitializeComponent();
            viewModel = new CelularViewModel(Navigation, configuracion, operacion);
            BindingContext = viewModel;
        }
    }
}

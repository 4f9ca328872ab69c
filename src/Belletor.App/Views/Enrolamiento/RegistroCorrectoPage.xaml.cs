/*
 * Declares a Xamarin.Forms page whose content comes entirely from its build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroCorrectoPage : ContentPage
    {
        public RegistroCorrectoPage()
        {
            // Builds the XAML-defined controls; without this call the page renders empty.
            InitializeComponent();
        }
    }
}

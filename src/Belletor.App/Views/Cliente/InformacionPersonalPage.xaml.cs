/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Cliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformacionPersonalPage : ContentPage
    {
        public InformacionPersonalPage()
        {
            // Builds the controls from the XAML; the page has no other setup.
            InitializeComponent();
        }
    }
}

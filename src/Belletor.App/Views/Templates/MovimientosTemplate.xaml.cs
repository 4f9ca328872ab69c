/*
 * Code-behind for a Grid whose content is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MovimientosTemplate : Grid
    {
        public MovimientosTemplate()
        {
            // Creates the children declared in the XAML; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}

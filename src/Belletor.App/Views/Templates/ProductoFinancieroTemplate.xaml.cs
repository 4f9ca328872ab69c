/*
 * Code-behind for a Grid whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductoFinancieroTemplate : Grid
    {
        public ProductoFinancieroTemplate()
        {
            // Builds the XAML-declared child views; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}

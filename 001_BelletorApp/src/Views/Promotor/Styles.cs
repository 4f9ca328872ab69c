namespace Belletor.App.Views.Promotor
{
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\Promotor\\Styles.xaml")]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Loads the XAML-defined styles; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}

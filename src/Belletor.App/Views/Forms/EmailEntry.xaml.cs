/*
 * Code-behind for a reusable Xamarin.Forms view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class EmailEntry : ContentView
    {
        public EmailEntry()
        {
            // Builds the controls declared in the XAML; without this call the view has no content.
            InitializeComponent();
        }
    }
}

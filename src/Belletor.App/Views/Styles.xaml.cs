/*
 * A ResourceDictionary whose entries come from its compiled XAML, with all members kept from
 * linker trimming.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the compiled XAML entries into this dictionary; without this call it stays
            // empty.
            InitializeComponent();
        }
    }
}

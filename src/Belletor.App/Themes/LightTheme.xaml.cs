/*
 * Code-behind that loads a compiled XAML resource dictionary whose members are preserved from
 * linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class LightTheme : ResourceDictionary
	{
		public LightTheme ()
		{
            InitializeComponent();
        }
    }
}

/*
 * Holds resources declared in the paired XAML markup, which is compiled at build time, with all
 * members kept from linker trimming.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Forms
{
    /// <summary>
    /// Styles class.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ResourceDictionary" />
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the XAML-declared entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}

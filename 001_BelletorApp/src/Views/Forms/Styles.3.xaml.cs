using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Forms
{
    /// <summary>
    /// Styles class.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ResourceDictionary" />
    public partial class Styles : ResourceDictionary
    {
    }
}

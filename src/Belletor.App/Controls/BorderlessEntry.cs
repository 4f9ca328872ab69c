using Xamarin.Forms;

namespace Belletor.App.Controls
{
    /// <summary>
    /// Entry without the platform's own border; the pages draw the border around it.
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }
}

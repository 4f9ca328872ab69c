using Xamarin.Forms;

namespace Belletor.App.Controls
{
    /// <summary>
    /// Frame with a border width of its own beside the shadow that Frame draws.
    /// </summary>
    public class CustomShadowFrame : Frame
    {
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(CustomShadowFrame), 0);

        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
    }
}

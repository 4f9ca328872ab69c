using Xamarin.Forms;

namespace Belletor.App.Views.Navigation
{
    /// <summary>
    /// Shown at start while the stored session is authenticated again.
    /// </summary>
    public class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            Content = new ActivityIndicator { IsRunning = true, Color = Color.White, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        }
    }
}

using Xamarin.Forms;

namespace Belletor.App.Views.Common
{
    /// <summary>
    /// Spinner shown over a page while it works (its IsVisible is bound to IsBusy).
    /// </summary>
    public class CustomActivityIndicator : ContentView
    {
        public CustomActivityIndicator()
        {
            var indicator = new ActivityIndicator { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            indicator.SetDynamicResource(ActivityIndicator.ColorProperty, "Secondary");
            Content = indicator;
        }
    }
}

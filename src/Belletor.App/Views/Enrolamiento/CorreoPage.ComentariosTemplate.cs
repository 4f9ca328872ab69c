/*
 * Builds a Xamarin.Forms data template that shows a bound item's Observaciones text as HTML in a
 * label, placed in a grid inside a scroll view.
 */
using Xamarin.Forms;

namespace Belletor.App.Views.Enrolamiento
{
    public partial class CorreoPage : ContentPage
    {
        private static DataTemplate CreateComentariosTemplate()
        {
            // The lambda runs each time the template is inflated, so every item gets its own
            // label, grid and scroll view.
            return new DataTemplate(() =>
            {
                var observacionesLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(10.0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 18.0,
                    TextColor = Color.Black,
                    TextType = TextType.Html
                };
                // The path resolves against each item's BindingContext, and TextType.Html renders
                // markup instead of showing the tags.
                observacionesLabel.SetBinding(Label.TextProperty, "Observaciones");

                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                grid.Children.Add(observacionesLabel);

                // The scroll view lets text taller than the available space scroll.
                return new ScrollView
                {
                    Content = grid
                };
            });
        }
    }
}

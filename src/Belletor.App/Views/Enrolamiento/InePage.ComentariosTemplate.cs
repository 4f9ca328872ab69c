/*
 * Builds a data template that shows each bound item's Observaciones text as HTML in a black label,
 * inside a grid wrapped in a scroll view.
 */
using Xamarin.Forms;

namespace Belletor.App.Views.Enrolamiento
{
    public partial class InePage : ContentPage
    {
        private static DataTemplate CreateComentariosTemplate()
        {
            // The factory runs for each templated item, so every item gets its own label, grid and
            // scroll view.
            return new DataTemplate(() =>
            {
                var observaciones = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(10),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 18,
                    TextColor = Color.Black,
                    TextType = TextType.Html
                };
                // The path is resolved against the item's BindingContext, so that object must
                // expose an Observaciones property.
                observaciones.SetBinding(Label.TextProperty, "Observaciones");

                var contenido = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                contenido.Children.Add(observaciones);

                // Wrapping the grid lets text longer than the available height scroll.
                return new ScrollView
                {
                    Content = contenido
                };
            });
        }
    }
}
